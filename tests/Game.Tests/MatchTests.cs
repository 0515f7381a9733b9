/*
 * Plays whole matches through the menus, with Human driving the human sides until the end window
 * or a time limit. The cases are a single-player match cut to two minutes, two players on one
 * device, a penalty shoot-out, the demo and the in-game menu. Start opens the menu, then clicks
 * each item in order with a second's wait after each.
 */
using System.Collections.Generic;
using Flickball.DataModel;
using UnityEngine;
using Xunit;

public class MatchTests {
	static Game game { get { return GameController.currentGame; } }

	static void Start(params string[] menuPath) {
		Play.Menu();
		foreach (string item in menuPath) Play.Do("click " + item, "wait 1");
	}

	/// <summary>
	/// Player one's score, a dash, then player two's, such as 2-1, matching the end window's text.
	/// </summary>
	static string Score() { return game.player1Score + "-" + game.player2Score; }

	[Fact]
	public void SinglePlayerMatchRunsToTheEndWindowAndBackToTheMenu() {
		Start("Play", "Easy");
		Assert.Equal(Game.Type.SinglePlayer, game.type);
		Assert.Equal(Game.Difficulty.Easy, game.difficulty);
		Assert.Equal(Player.Type.AI, game.player2.type);
		Human.ChooseFormation();
		Play.Showing("0:00", "0-0", Localization.Text("splash-flickoff"));
		// The test's own setting: a match of two minutes.
		game.endGameConditionAmount = 2;
		// The end window must come up within the 300 seconds that PlayMatch is given.
		Human.PlayMatch(300);
		Assert.Contains(Game.State.ReplayingShot, Human.statesSeen);
		Assert.Contains(Game.ShotResult.Goal, Human.resultsSeen);
		Assert.Contains("goal", Engine.Sounds);
		Play.Showing("Game over", Score(), "36:00", "OK");
		Play.Do("click OK", "wait 1");
		Play.Showing("Play", "Help");
		Play.NoKeysShown();
		Play.NoErrors();
	}

	[Fact]
	public void TwoPlayersTakeTurnsOnOneDevice() {
		Start("Two players", "On this device");
		Assert.Equal(Player.Type.Human, game.player1.type);
		Assert.Equal(Player.Type.Human, game.player2.type);
		game.endGameConditionAmount = 2;
		Human.PlayMatch(300);
		// shooters is a set of sides, so a count of two means both sides shot at least once.
		Assert.Equal(2, Human.shooters.Count);
		Play.Showing("Game over");
		Play.NoErrors();
	}

	[Fact]
	public void PenaltyShootOutEndsAfterItsRoundsWithTheRightWinner() {
		Start("Penalty shoot-out", "One player", "Normal");
		Assert.Equal(Game.Mode.PenaltyShootOff, game.mode);
		Assert.Equal(Game.EndGameCondition.Rounds, game.endGameCondition);
		Human.PlayMatch(400);
		Assert.NotEqual(game.player1Score, game.player2Score);
		// Either the five regular rounds were passed, or the lead is bigger than the rounds left;
		// with round at 4, a lead of 3 beats 5 - 4 + 1 = 2.
		Assert.True(game.round > 5 || Mathf.Abs(game.player1Score - game.player2Score) > 5 - game.round + 1);
		Play.Showing("Game over", Score(), (game.player1Score > game.player2Score ? "Player 1" : "Computer") + " wins!");
		Play.NoErrors();
	}

	[Fact]
	public void DemoPlaysWithItsPromptUntilATap() {
		Start("Extras", "Demo");
		Assert.True(MasterController.isDemo);
		Assert.Equal(Player.Type.AI, game.player1.type);
		Assert.Equal(Player.Type.AI, game.player2.type);
		// Thirty seconds of the demo should be enough for its prompt to be drawn and a shot to be
		// heard; a single tap then leaves it.
		Play.Do("wait 30");
		Assert.Contains(Engine.Drawn, i => i.text == "Demo - tap to return to the menu");
		Assert.Contains("ballShot", Engine.Sounds);
		Play.Do("tap 500 700", "wait 1");
		Assert.False(MasterController.isDemo);
		Play.Showing("Play", "Help");
		Play.NotShowing("Demo - tap to return to the menu");
		Play.NoErrors();
	}

	[Fact]
	public void TopStripOpensTheInGameMenuToResumeOrLeave() {
		Start("Play", "Hard");
		// A tap at y 20 lands on the top strip, which opens the in-game menu.
		Play.Do("tap 500 20", "wait 1");
		Play.Showing("Resume", "Leave match");
		Play.Do("click Resume", "wait 1");
		Play.NotShowing("Resume");
		Play.Showing("0-0");
		Play.Do("tap 500 20", "wait 1", "click Leave match", "wait 1");
		Play.Showing("Play", "Help");
		Play.NotShowing("0-0", "Leave match");
		Assert.False(Object.FindObjectOfType<GameController>().enabled);

		// A drawn match left from the top strip, its end window still up: the next match begins
		// with its own player one.
		Play.Do("click Play", "wait 1", "click Easy", "wait 1");
		// EndGame is called directly to bring the end window up on a 0-0 match, which is then left
		// from the top strip with that window still open.
		MasterController.EndGame();
		Play.Do("wait 1", "tap 500 20", "wait 1", "click Leave match", "wait 1", "click Play", "wait 1", "click Easy", "wait 1");
		// The new match must start with its own player one as the current side.
		Assert.Same(game.player1, game.currentPlayer);
		Play.NoErrors();
	}
}
