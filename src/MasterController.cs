using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Flickball.DataModel;

/// <summary>
/// The game's start: holds the scene's menus and windows and leads from one to the next.
/// </summary>
public class MasterController : MonoBehaviour {
	public enum MatchType { NormalMatch, TournamentMatch }

	public static bool isDemo;

	public GameController gameController;
	public Logo logo;
	public Menu mainMenu;
	public Menu inGameMenu;
	public InGameGUI inGameGUI;
	public EndGameGUI endGameGUI;
	public GameMessageWindow gameMessageWindow;
	public TeamFormationWindow teamFormationWindow;
	public InfoWindow gameRulesWindow;
	public SwipeWindow howToPlayWindow;
	public InfoWindow aboutWindow;
	public PrePurchaseWindow prePurchaseWindow;
	public PurchaseWindow purchaseWindow;
	public SwipePurchaseWindow swipePurchaseWindow;
	public PurchaseJerseyWindow purchaseJerseyWindow;
	public StartInfoWindow startInfoWindow;
	public SelectSwipeStartingTeam selectSwipeStartingTeam;
	public ConfirmTeamSelectWindow confirmTeamSelectWindow;
	public TournamentWindow tournamentWindow;
	public TournamentMatchWindow tournamentMatchWindow;
	public TournamentFinishWindow tournamentFinishWindow;
	public SelectJerseyTournamentWindow selectJerseyTournamentWindow;
	public List<TeamJerseyContainer> teamJerseyContainers;

	/// <summary>
	/// A normal match runs this many minutes on the clock; a shoot-out this many rounds.
	/// </summary>
	public int matchMinutes;
	public int shootOutRounds;
	public int networkPort;

	private static MasterController _instance;
	private MatchType _matchType;
	private Queue<Player> _choosingFormation = new Queue<Player>();

	private void Awake() {
		_instance = this;
		Store.AppStore.purchaseSucceeded -= PurchaseSucceeded;
		Store.AppStore.purchaseSucceeded += PurchaseSucceeded;
		Store.AppStore.purchaseFailed -= PurchaseFailed;
		Store.AppStore.purchaseFailed += PurchaseFailed;
		Store.AppStore.restoreFinished -= RestoreFinished;
		Store.AppStore.restoreFinished += RestoreFinished;
		// GameController.Start spawns the pieces from the current game, so there is one from the
		// start, even though no match is played until the menu starts one.
		GameController.currentGame = NewGame(Game.Type.SinglePlayer, Game.Difficulty.Normal, Game.Mode.Normal);
	}

	private void Start() {
		MainMenu();
	}

	/// <summary>
	/// A tap during the demo brings the menu back.
	/// </summary>
	private void Update() {
		if (isDemo && Input.GetMouseButtonUp(0)) {
			StopPlay();
			MainMenu();
		}
	}

	/// <summary>
	/// Player one is the human on this device, player two the computer or the second human; in the
	/// demo both are computers. Player two plays from the other end.
	/// </summary>
	private static Game NewGame(Game.Type type, Game.Difficulty difficulty, Game.Mode mode) {
		Game game = new Game();
		game.type = type;
		game.difficulty = difficulty;
		game.mode = mode;
		game.endGameCondition = (mode == Game.Mode.Normal) ? Game.EndGameCondition.Minutes : Game.EndGameCondition.Rounds;
		game.player1 = NewPlayer(type == Game.Type.Demo, PurchaseInfoNew.getPlayerOneTeamJersey, "player-1", false);
		game.player2 = NewPlayer(type == Game.Type.Demo || type == Game.Type.SinglePlayer, PurchaseInfoNew.getPlayerTwoTeamJersey, "player-2", true);
		game.currentPlayer = game.player1;
		return game;
	}

	private static Player NewPlayer(bool computer, JerseyPurchase jersey, string nameKey, bool flip) {
		Player player = new Player();
		player.type = computer ? Player.Type.AI : Player.Type.Human;
		player.name = Localization.Text(computer ? "computer" : nameKey);
		player.teamName = (jersey.teamJersey == TeamJersey.None) ? player.name : jersey.getLocalizedShortTeamName;
		player.team = Team.GetPreset(Team.Preset._4321, flip);
		return player;
	}

	/// <summary>
	/// Ends whatever is in play: a formation choice, a foul window, the clock, the foul-play
	/// countdown, a shot being followed, and the controllers of both sides.
	/// </summary>
	private static void StopPlay() {
		_instance.StopAllCoroutines();
		_instance._choosingFormation.Clear();
		_instance.teamFormationWindow.Hide();
		_instance.gameMessageWindow.Hide();
		GameClock.Stop();
		if (GameController.GetBall() != null) {
			GameController.PublicStopFoulPlay();
		}
		GameController.Deactivate();
		_instance.gameController.shootingInterface.StopAllCoroutines();
		_instance.gameController.shootingAI.enabled = false;
		_instance.gameController.movingAI.enabled = false;
		GameController.currentGame.state = Game.State.Pause;
	}

	public static void CreateGame(Game.Type type) {
		CreateGame(type, Game.Difficulty.Normal, MatchType.NormalMatch);
	}

	public static void CreateGame(Game.Type type, Game.Difficulty difficulty, MatchType matchType) {
		CreateGame(type, difficulty, Game.Mode.Normal, matchType);
	}

	/// <summary>
	/// Sets up a new match and starts it: menus away, the match's own GUI up, the pieces back on
	/// their formations and the flick-off, or the first penalty, next.
	/// </summary>
	public static void CreateGame(Game.Type type, Game.Difficulty difficulty, Game.Mode mode, MatchType matchType) {
		StopPlay();
		isDemo = (type == Game.Type.Demo);
		_instance._matchType = matchType;
		Game game = NewGame(type, difficulty, mode);
		game.endGameConditionAmount = (mode == Game.Mode.Normal) ? _instance.matchMinutes : _instance.shootOutRounds;
		GameController.currentGame = game;
		_instance.logo.Hide();
		_instance.mainMenu.Hide();
		_instance.inGameMenu.Hide();
		_instance.endGameGUI.Hide();
		InGameGUI.SplashText(null);
		InGameGUI.SetTimer(0.0f);
		_instance.inGameGUI.enabled = true;
		FlickoffController.ResetFlickOffController();
		GameController.ResetNew();
		CameraController.instance.Reset();
		// Before the flick-off each side played on this device chooses its formation.
		_instance._choosingFormation.Clear();
		if (mode == Game.Mode.Normal) {
			foreach (Player side in new Player[] { game.player1, game.player2 }) {
				if (side.type == Player.Type.Human && (side == game.player1 || type != Game.Type.MultiPlayerNetwork)) {
					_instance._choosingFormation.Enqueue(side);
				}
			}
		}
		_instance.StartCoroutine(_instance.ChooseNextFormation());
	}

	/// <summary>
	/// The window asks the next side for its formation once it has faded from the last; play
	/// starts when no side is left.
	/// </summary>
	private IEnumerator ChooseNextFormation() {
		while (teamFormationWindow.enabled) {
			yield return null;
		}
		if (_choosingFormation.Count == 0) {
			// The ball is made in Setup; a tournament match may start at its flick-off.
			if (GameController.GetBall() == null) {
				GameController.SetupGame();
			}
			GameController.Activate();
		}
		else {
			TeamFormationSelector.side = _choosingFormation.Dequeue();
			teamFormationWindow.title = string.Format(Localization.Text("window-formation-title"), TeamFormationSelector.side.teamName);
			teamFormationWindow.Show();
		}
	}

	public static void FormationChosen() {
		_instance.StartCoroutine(_instance.ChooseNextFormation());
	}

	/// <summary>
	/// The match is over: play stops and the end-of-game window shows the result.
	/// </summary>
	public static void EndGame() {
		StopPlay();
		_instance.endGameGUI.Show(_instance._matchType);
	}

	public static void StartDemo() {
		CreateGame(Game.Type.Demo, Game.Difficulty.Hard, MatchType.NormalMatch);
	}

	public static void ShowInGameMenu() {
		_instance.inGameMenu.Show();
	}

	public static void LeaveMatch() {
		StopPlay();
		MainMenu();
	}

	/// <summary>
	/// Play stops and the logo and main menu come back.
	/// </summary>
	public static void MainMenu() {
		GameController.Deactivate();
		isDemo = false;
		_instance.inGameGUI.enabled = false;
		_instance.inGameMenu.Hide();
		_instance.logo.Show();
		_instance.mainMenu.Show();
	}

	public static void ShowGameRules() {
		_instance.mainMenu.Hide();
		_instance.gameRulesWindow.Show();
	}

	public static void ShowHotToPlay() {
		_instance.mainMenu.Hide();
		_instance.howToPlayWindow.Show();
	}

	public static void ShowAbout() {
		_instance.mainMenu.Hide();
		_instance.aboutWindow.Show();
	}

	/// <summary>
	/// This side hosts the game and plays player one.
	/// </summary>
	public static void SetupNetworkGame() {
		Network.InitializeServer(1, _instance.networkPort, false);
		CreateGame(Game.Type.MultiPlayerNetwork);
	}

	public static void ShowFoulWindow() {
		_instance.gameMessageWindow.Show();
	}

	public static void ContinueAfterFoulWindow() {
		GameController.SetStateToAfterFoul();
	}

	public static void StartNewTournament() {
		_instance.logo.Hide();
		_instance.mainMenu.Hide();
		_instance.startInfoWindow.Show();
	}

	/// <summary>
	/// Back to the standings of the tournament in progress, or a new one when there is none.
	/// </summary>
	public static void ContinueTournament() {
		if (TournamentInfo._teams.Count == 0) {
			StartNewTournament();
			return;
		}
		_instance.logo.Hide();
		_instance.mainMenu.Hide();
		_instance.tournamentWindow.Show();
	}

	public static void ShowStartSelectTeam() {
		_instance.selectSwipeStartingTeam.Show();
	}

	public static void ShowConfirmSelectTeam(JerseyPurchase jerseyPurchase) {
		_instance.confirmTeamSelectWindow.Show(jerseyPurchase);
	}

	/// <summary>
	/// The chosen team and the other seven start a tournament; its standings come up.
	/// </summary>
	public static void SelectStartingTeam() {
		TournamentInfo.StartNew(PurchaseInfoNew.startingTeam.teamJersey, _instance.teamJerseyContainers.ConvertAll(c => c.teamEnum).ToArray());
		_instance.tournamentWindow.Show();
	}

	public static void GoToNextTournamentMatch() {
		_instance.tournamentMatchWindow.Show(TournamentMatchState.BeforeMatch);
	}

	public static void ShowTournamentFinishWindow() {
		_instance.tournamentFinishWindow.Show();
	}

	public static void ShowSelectJerseyTournamentWindow() {
		_instance.selectJerseyTournamentWindow.Show(Container(PurchaseInfoNew.startingTeam.teamJersey), Container(TournamentInfo.GetOpponent()));
	}

	/// <summary>
	/// The player's match of the round, against the computer in the opponent's jersey.
	/// </summary>
	public static void StartNextTournmentMatch(JerseyPurchase jerseyPurchase) {
		PurchaseInfoNew.SetPlayerTwoJersey(new JerseyPurchase(TournamentInfo.GetOpponent(), TournamentInfo.GetOpponentState()));
		CreateGame(Game.Type.SinglePlayer, Game.Difficulty.Normal, MatchType.TournamentMatch);
	}

	/// <summary>
	/// The player's result and the round's other matches go into the standings; the round's
	/// results come up.
	/// </summary>
	public static void FinishTournamentMatch() {
		_instance.inGameGUI.enabled = false;
		TournamentInfo.FinishRound(GameController.currentGame.player1Score, GameController.currentGame.player2Score);
		_instance.tournamentMatchWindow.Show(TournamentMatchState.AfterMatch);
	}

	public static void ShowPrePurchase() {
		_instance.mainMenu.Hide();
		_instance.prePurchaseWindow.Show();
	}

	public static void ShowPurchase() {
		_instance.purchaseWindow.Show();
	}

	/// <summary>
	/// The store answers through its callbacks.
	/// </summary>
	public static void Purchase(string productId) {
		Store.AppStore.RequestPurchase(productId);
	}

	public static void RestoreCompletedTransActions() {
		Store.AppStore.RestoreCompletedTransactions();
	}

	private static void PurchaseSucceeded(string productId) {
		_instance.StartCoroutine(_instance.RebuildMenus());
	}

	/// <summary>
	/// Bought: the menus are built again for the full version, once the store's other listeners,
	/// PurchaseInfoNew among them, have its answer.
	/// </summary>
	private IEnumerator RebuildMenus() {
		yield return null;
		foreach (Menu menu in new Menu[] { mainMenu, inGameMenu }) {
			Destroy(menu.rootButton.gameObject);
			menu.GetComponent<MenuBuilder>().BuildMenu();
		}
		MainMenu();
	}

	private static void PurchaseFailed(string productId, string error) {
		Debug.Log("Purchase of " + productId + " failed: " + error);
		MainMenu();
	}

	private static void RestoreFinished(string[] productIds) {
		if (productIds.Length > 0) {
			PurchaseSucceeded(productIds[0]);
		}
		else {
			Debug.Log("No purchases to restore");
			MainMenu();
		}
	}

	public static void ShowJerseyMenu(TeamSelectState teamSelectState) {
		_instance.mainMenu.Hide();
		_instance.swipePurchaseWindow.Show(teamSelectState);
	}

	public static void ShowTeamMenu(TeamJersey team, TeamSelectState teamSelectState, SelectedPlayer selectedPlayer) {
		_instance.purchaseJerseyWindow.Show(teamSelectState, Container(team), selectedPlayer);
	}

	/// <summary>
	/// Leaving the jerseys, the piece that showed them stops turning.
	/// </summary>
	public static void GoBackFromTeamSelect(TeamSelectState teamSelectState) {
		GameController.SetAnimatedPlayerPieceRotate(false);
	}

	/// <summary>
	/// The pieces take the jerseys now chosen.
	/// </summary>
	public static void SetPlayerColors() {
		GameController.ChangePlayerPiecesToPurchaseInfo();
	}

	private static TeamJerseyContainer Container(TeamJersey team) {
		return _instance.teamJerseyContainers.Find(c => c.teamEnum == team);
	}

	/// <summary>
	/// The material of a team's home or away jersey; null for a side's own colours.
	/// </summary>
	public static Material GetJersey(TeamJersey team, TeamState teamState) {
		TeamJerseyContainer container = Container(team);
		if (container == null) {
			return null;
		}
		return (teamState == TeamState.Home) ? container.homeJersey : container.awayJersey;
	}
}
