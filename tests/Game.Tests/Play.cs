using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using Flickball.DataModel;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the example's scenes with the example's own typed commands.
/// </summary>
static class Play {
	static Game game { get { return GameController.currentGame; } }
	static GameObject ball { get { return GameController.GetBall(); } }

	/// <summary>
	/// Each test starts from a trial build that has chosen no jerseys.
	/// </summary>
	public static void Start(int scene) {
		Store.AppStore.AnswerUnpaidForTest();
		typeof(PurchaseInfoNew).GetField("_fullVersion", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		PurchaseInfoNew.SetPlayerOneJersey(new JerseyPurchase(TeamJersey.None, TeamState.Home));
		PurchaseInfoNew.SetPlayerTwoJersey(new JerseyPurchase(TeamJersey.None, TeamState.Home));
		Engine.Reset();
		Scenes.Register();
		Engine.LoadScene(scene);
		Engine.Frame();
	}

	/// <summary>The game scene with its main menu up.</summary>
	public static void Menu() {
		Start(1);
		Do("wait 1");
	}

	/// <summary>A match that has just begun: a single-player match at Easy waits for its flick-off.</summary>
	public static void Match(string menu = "Play", string item = "Easy") {
		Play.Menu();
		Play.Do("click " + menu, "wait 1", "click " + item, "wait 1");
		if (game.mode == Game.Mode.Normal) Human.ChooseFormation();
		ball.rigidbody.isKinematic = false;
	}

	public static void WaitFor(Game.State state) {
		for (int i = 0; i < 300 && game.state != state; i++) Play.Do("wait 0.1");
		Assert.Equal(state, game.state);
	}

	public static void MoveTurn(Game.ShotResult lastShot) {
		Match();
		Turn(lastShot, game.player1, GameController.GetPlayer1PlayerPieces()[8]);
		Play.Do("wait 0.1");
	}

	/// <summary>The given side's move phase begins, the ball at the given piece, after the given shot.</summary>
	public static void Turn(Game.ShotResult lastShot, Player side, PlayerPiece withBall) {
		game.shotResult = lastShot;
		game.currentPlayer = side;
		game.playerPieceWithBall = withBall;
		ball.transform.position = withBall.transform.position;
		Object.FindObjectOfType<GameController>().SetupMovement();
		// The flick-off waiting for its tap is over.
		FlickoffController.ResetFlickOffController();
	}

	public static void Do(params string[] commands) {
		foreach (string command in commands) Program.Command(command);
	}

	public static List<string> Shown() {
		List<string> texts = new List<string>();
		foreach (GuiItem item in Engine.Drawn)
			if (item.alpha > 0.01f) texts.Add(item.text);
		return texts;
	}

	public static void Showing(params string[] texts) {
		foreach (string text in texts) Assert.Contains(text, Shown());
	}

	public static void NotShowing(params string[] texts) {
		foreach (string text in texts) Assert.DoesNotContain(text, Shown());
	}

	/// <summary>A text key that the language file lacks shows as itself: none may be on screen.</summary>
	public static void NoKeysShown() {
		Assert.DoesNotContain(Shown(), t => Regex.IsMatch(t, "^[a-z]+(-[a-z0-9]+)+$"));
	}

	public static void NoErrors() {
		Assert.Empty(Engine.Errors);
	}
}
