/*
 * Holds one menu's fade state, scroll offset and root button, and turns each Function chosen in
 * the menu into a MasterController call. Show and Hide set the state, and Update moves alpha by
 * fadeSpeed per second, disabling the component after a full fade-out. Showing a disabled menu
 * first resets alpha to 0 so it fades in. FixedUpdate eases offset toward targetOffset when
 * useOffset is on. GetAlpha returns a color carrying the menu's current alpha.
 */
using UnityEngine;
using Flickball.DataModel;

public class Menu : MonoBehaviour {
	
	public enum Type {
		MainMenu = 0,
		InGameMenu = 1
	}
	
	private enum State {
		Hiding = 0,
		Showing = 1
	}
	
	public enum Function {
		None = 0,
		Back = 1,
		Hide = 2,
		MultiPlayerHotseat = 3,
		MultiPlayerNetwork = 4,
		JerseyMenuOnePlayer = 5,
		JerseyMenuTwoPlayer = 6,
		SinglePlayerEasy = 7,
		SinglePlayerNormal = 8,
		SinglePlayerHard = 9,
		MainMenu = 10,
		Demo = 11,
		SinglePlayerPenaltyShootOffEasy = 12,
		SinglePlayerPenaltyShootOffNormal = 13,
		SinglePlayerPenaltyShootOffHard = 14,
		MultiPlayerHotseatPenaltyShootOff = 15,
		ShowGameRules = 16,
		ShowHowToPlay = 17,
		ShowAbout = 18,
		Purchase = 19,
		ContinueTournament = 20,
		StartNewTournament = 21,
		LeaveMatch = 22,
		RestorePurchase = 23
	}
	
	public bool useOffset;
	
	public bool halfOffset;
	public float offsetLerpSpeed;
	
	/// <summary>
	/// Hidden in the inspector; ActivateFunction calls Collapse on it, so it must be assigned
	/// before any function other than None or Back is activated.
	/// </summary>
	[HideInInspector]
	public MenuButton rootButton;
	[HideInInspector]
	public Vector2 offset;
	[HideInInspector]
	public Vector2 targetOffset;
	public float alpha;
	public float fadeSpeed;
	
	public Type type;
	
	private State _state;
	
	/// <summary>
	/// Only reacts when the value changes; a menu that is already enabled keeps its current alpha
	/// when shown again.
	/// </summary>
	private State state {
		get {
			return _state;
		}
		set {
			if(_state != value){
				switch(value) {
					case State.Showing:
						if(!enabled){
							alpha = 0.0f;
							enabled = true;
						}
						break;
				}
				_state = value;
			}
		}
	}
	
	/// <summary>
	/// Every function except None and Back collapses the root button first. Neither None nor Back
	/// matches a case below, so for them this method does nothing.
	/// </summary>
	public void ActivateFunction (Function function) {
		if(function != Function.None && function != Function.Back){
			rootButton.Collapse();
		}
		switch(function) {
			case Function.Hide:
				Hide();
				break;
			case Function.MultiPlayerHotseat:
				MasterController.CreateGame(Game.Type.MultiPlayerHotseat);
				break;
			case Function.MultiPlayerNetwork:
				MasterController.SetupNetworkGame();
				break;
			case Function.JerseyMenuOnePlayer:
				MasterController.ShowJerseyMenu(TeamSelectState.SinglePlayer);
				break;
			case Function.JerseyMenuTwoPlayer:
				MasterController.ShowJerseyMenu(TeamSelectState.MultiPlayer);
				break;
			case Function.SinglePlayerEasy:
				MasterController.CreateGame(Game.Type.SinglePlayer, Game.Difficulty.Easy, MasterController.MatchType.NormalMatch);
				break;
			case Function.SinglePlayerNormal:
				MasterController.CreateGame(Game.Type.SinglePlayer, Game.Difficulty.Normal, MasterController.MatchType.NormalMatch);
				break;
			case Function.SinglePlayerHard:
				MasterController.CreateGame(Game.Type.SinglePlayer, Game.Difficulty.Hard, MasterController.MatchType.NormalMatch);
				break;
			case Function.MainMenu:
				MasterController.MainMenu();
				break;
			case Function.Demo:
				MasterController.StartDemo();
				break;
			case Function.SinglePlayerPenaltyShootOffEasy:
				MasterController.CreateGame(Game.Type.SinglePlayer, Game.Difficulty.Easy, Game.Mode.PenaltyShootOff, MasterController.MatchType.NormalMatch);
				break;
			case Function.SinglePlayerPenaltyShootOffNormal:
				MasterController.CreateGame(Game.Type.SinglePlayer, Game.Difficulty.Normal, Game.Mode.PenaltyShootOff, MasterController.MatchType.NormalMatch);
				break;
			case Function.SinglePlayerPenaltyShootOffHard:
				MasterController.CreateGame(Game.Type.SinglePlayer, Game.Difficulty.Hard, Game.Mode.PenaltyShootOff, MasterController.MatchType.NormalMatch);
				break;
			// The hotseat penalty shoot-off always passes Normal difficulty.
			case Function.MultiPlayerHotseatPenaltyShootOff:
				MasterController.CreateGame(Game.Type.MultiPlayerHotseat, Game.Difficulty.Normal, Game.Mode.PenaltyShootOff, MasterController.MatchType.NormalMatch);
				break;
			case Function.ShowGameRules:
				MasterController.ShowGameRules();
				break;
			case Function.ShowHowToPlay:
				MasterController.ShowHotToPlay();
				break;
			case Function.ShowAbout:
				MasterController.ShowAbout();
				break;
			case Function.Purchase:
				MasterController.ShowPrePurchase();
				break;
			case Function.StartNewTournament:
				MasterController.StartNewTournament();
				break;
			case Function.ContinueTournament:
				MasterController.ContinueTournament();
				break;
			case Function.LeaveMatch:
				MasterController.LeaveMatch();
				break;	
			case Function.RestorePurchase:
				MasterController.RestoreCompletedTransActions();
				break;
		}
	}
	
	private void FixedUpdate () {
		if(useOffset){
			// Each physics step closes a fixed fraction of the remaining gap. With a speed of 0.1,
			// an offset of 0 heading to 100 becomes 10, then 19, and so on, getting closer without
			// ever landing exactly on the target.
			offset = Vector2.Lerp(offset, targetOffset, offsetLerpSpeed);
		}
	}
	
	public void Show () {
		state = State.Showing;
	}
	
	public void Hide () {
		state = State.Hiding;
	}
	
	private void Update () {
		switch(state) {
			case State.Showing:
				// Clamped only after alpha passes 1, so it can briefly go over 1.
				if(alpha > 1.0f){
					alpha = 1.0f;	
				}else{
					alpha += fadeSpeed * Time.deltaTime;
				}
				break;
			case State.Hiding:
				// Disabling here stops Update and FixedUpdate until Show enables the menu again.
				if(alpha < 0.0f){
					alpha = 0.0f;
					enabled = false;
				}else{
					alpha -= fadeSpeed * Time.deltaTime;
				}
				break;
		}
	}
	
	/// <summary>
	/// Replaces the color's alpha with the menu's fade level rather than scaling it.
	/// </summary>
	public Color GetAlpha (Color color) {
		return new Color(color.r, color.g, color.b, alpha);
	}
}
