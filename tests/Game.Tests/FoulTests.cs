/*
 * Tests fouls made during a dribble move, when player one drags a piece onto a computer piece
 * placed in its path. Outside the area the fouler is sent off and a free kick follows. Inside the
 * mover's own penalty area a penalty follows, with the keeper set back in its goal. A last test
 * checks that holding the ball twenty seconds without a shot hands it to the computer.
 */
using System.Globalization;
using Flickball.DataModel;
using UnityEngine;
using Xunit;

public class FoulTests {
	static Game game { get { return GameController.currentGame; } }

	static string At(Vector3 position) {
		Vector3 p = Camera.main.WorldToScreenPoint(position);
		// WorldToScreenPoint counts y up from the bottom while the typed commands count from the
		// top, hence Screen.height - p.y; InvariantCulture keeps the decimal point a dot.
		return string.Format(CultureInfo.InvariantCulture, "{0:F1} {1:F1}", p.x, Screen.height - p.y);
	}

	/// <summary>Player one carries a piece onto the computer's piece standing at the given spot.</summary>
	static PlayerPiece CarryOnto(PlayerPiece fouler, Vector3 spot) {
		// The victim is always the computer's piece at index 5, moved onto the spot before the
		// drag so the carried piece ends on it.
		PlayerPiece victim = GameController.GetPlayer2PlayerPieces()[5];
		victim.transform.position = spot;
		Play.Do("drag " + At(fouler.transform.position) + " " + At(spot) + " 0.4");
		return victim;
	}

	[Fact]
	public void FoulOutsideTheAreaSendsTheFoulerOffAndGivesAFreeKick() {
		Play.MoveTurn(Game.ShotResult.Dribble);
		PlayerPiece fouler = GameController.GetPlayer1PlayerPieces()[4];
		PlayerPiece victim = CarryOnto(fouler, fouler.transform.position + new Vector3(6, 0, 0));
		Assert.Equal(Game.ShotResult.FreeKick, game.shotResult);
		Assert.Equal(Game.State.Pause, game.state);
		// A piece sent off is parked at (1000, 1000, 1000), far off the field.
		Assert.Equal(new Vector3(1000, 1000, 1000), fouler.transform.position);
		Play.Do("wait 1");
		Play.Showing("Foul!", "Free kick!", "OK");
		Play.Do("wait 3");
		// The foul window waits for OK: three more seconds still leave the game paused.
		Assert.Equal(Game.State.Pause, game.state);
		Play.Do("click OK", "wait 4");
		Assert.Same(victim, game.playerPieceWithBall);
		Assert.Same(game.player2, game.currentPlayer);
		Assert.Equal(Game.State.Moving, game.state);
		Play.NotShowing("Foul!");
		Play.NoErrors();
	}

	[Fact]
	public void FoulInTheMoversOwnPenaltyAreaGivesAPenaltyKick() {
		Play.MoveTurn(Game.ShotResult.Dribble);
		PlayerPiece fouler = GameController.GetPlayer1PlayerPieces()[1];
		Assert.True(PlayingField.IsInsideLeftPenaltyArea(fouler.transform.position));
		// Player one's keeper, off to one side, is set back in the middle of its goal to face it.
		PlayerPiece keeper = GameController.GetPlayer1GoalKeeper();
		// (-51, 0, 8) is off the goal's middle, so the last assertion proves the keeper was moved
		// to its goal keeper position.
		keeper.transform.position = new Vector3(-51, 0, 8);
		PlayerPiece victim = CarryOnto(fouler, fouler.transform.position + new Vector3(-6, 0, 0));
		Assert.Equal(Game.ShotResult.PenaltyKick, game.shotResult);
		Play.Showing("Penalty!");
		Play.NotShowing("Foul!");
		Play.WaitFor(Game.State.ShootingSetup);
		Assert.Same(victim, game.playerPieceWithBall);
		Assert.Same(game.player2, game.currentPlayer);
		// Only x and z are compared, since the ball rests above the ground.
		Assert.Equal(PlayingField.GetLeftPenaltyKickPosition(), new Vector3(GameController.GetBall().transform.position.x, 0, GameController.GetBall().transform.position.z));
		Assert.Equal(PlayingField.GetGoalKeeperPosition(game.player1), new Vector3(keeper.transform.position.x, 0, keeper.transform.position.z));
		Play.NoErrors();
	}

	[Fact]
	public void HoldingTheBallTwentySecondsWithoutAShotHandsItOver() {
		Play.MoveTurn(Game.ShotResult.Dribble);
		Play.WaitFor(Game.State.Shooting);
		Assert.Same(game.player1, game.currentPlayer);
		Play.Showing("0:20");
		Play.Do("wait 10");
		Play.Showing("0:10");
		// The clock reads 0:20 at the start and 0:10 after ten seconds; 10.1 more seconds take it
		// just past zero, into FoulPlaySetup.
		Play.Do("wait 10.1");
		Assert.Equal(Game.State.FoulPlaySetup, game.state);
		Assert.Contains("penalty", Engine.Sounds);
		Play.WaitFor(Game.State.ShootingSetup);
		Play.Showing("Computer: shoot");
		Play.WaitFor(Game.State.Shooting);
		Assert.Same(game.player2, game.currentPlayer);
		Assert.Same(game.player2, game.playerPieceWithBall.player);
		Play.NoErrors();
	}
}
