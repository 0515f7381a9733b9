/*
 * Tests the match rules by placing the ball and pieces by hand on a running match and calling the
 * game's own steps, such as ReplayDone, BallOutOfBounds, and SetupMovement through Play.Turn,
 * before letting frames run. PutBall also sets the piece that touched the ball last, which decides
 * corner against goal kick and who restarts. ComputerMoves follows the computer's pieces frame by
 * frame, taking a kinematic rigidbody to mean the piece is lifted.
 */
using System.Collections.Generic;
using Flickball.DataModel;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the matches rest on, each set up on a running single-player match and played
/// on by the game's own loop.
/// </summary>
public class RuleTests {
	static Game game { get { return GameController.currentGame; } }
	static GameObject ball { get { return GameController.GetBall(); } }

	static Vector3 BallOnGround() {
		// Height is dropped so the ball's spot compares with ground positions whatever height it
		// rests at.
		return new Vector3(ball.transform.position.x, 0, ball.transform.position.z);
	}

	static void PutBall(Vector3 position, PlayerPiece lastTouch) {
		ball.transform.position = position;
		// Velocity is zeroed so no motion from before the move carries into the next frames.
		ball.rigidbody.velocity = Vector3.zero;
		// With null as last touch, the side-line case below gives the throw-in to the computer, as
		// after player one's own shot.
		ball.GetComponent<BallController>().ballCollisionPlayerPiece = lastTouch;
	}

	[Fact]
	public void BallGoesToTheNearestPieceOrToTheKeeperInItsGoalArea() {
		Play.Match();
		PlayerPiece opponent = GameController.GetPlayer2PlayerPieces()[4];
		// The ball sits 1 unit along x and 0.6 up from this piece, closer to it than to any other
		// piece.
		PutBall(opponent.transform.position + new Vector3(1, 0.6f, 0), null);
		game.shotResult = Game.ShotResult.Dribble;
		// ReplayDone after a Dribble result hands the ball to the piece nearest it.
		GameController.ReplayDone();
		Play.Do("wait 0.1");
		Assert.Same(opponent, game.playerPieceWithBall);
		Assert.Same(game.player2, game.currentPlayer);
		Play.Showing("Computer takes the ball");

		// In player one's goal area the keeper takes it, though a computer piece stands nearer.
		GameController.GetPlayer2PlayerPieces()[0].transform.position = new Vector3(-54, 0, 3);
		PutBall(new Vector3(-53, 0.6f, 3), null);
		GameController.ReplayDone();
		Play.Do("wait 0.1");
		Assert.Same(GameController.GetPlayer1GoalKeeper(), game.playerPieceWithBall);
		Assert.Same(game.player1, game.currentPlayer);
		Play.NoErrors();
	}

	[Fact]
	public void GoalLineGivesACornerAfterTheDefendersTouchAndAGoalKickAfterTheAttackers() {
		Play.Match();
		PlayerPiece attacker = GameController.GetPlayer1PlayerPieces()[9], defender = GameController.GetPlayer2PlayerPieces()[9];
		PutBall(Vector3.zero, defender);
		Assert.Equal(Game.ShotResult.CornerKick, PlayingField.DetermineOutOfBoundsResult(new Vector3(58, 0.6f, -10)));
		// A corner is taken from the flag on the ball's side of the goal line: z -10 gives (55,
		// 0.2, -35), and z 10 gives (55, 0.2, 35).
		Assert.Equal(new Vector3(55, 0.2f, -35), game.outOfBoundsPosition);
		Assert.Equal(Game.ShotResult.CornerKick, PlayingField.DetermineOutOfBoundsResult(new Vector3(58, 0.6f, 10)));
		Assert.Equal(new Vector3(55, 0.2f, 35), game.outOfBoundsPosition);
		PutBall(Vector3.zero, attacker);
		// With player one's piece touching last, the right goal line gives a goal kick, while at
		// player one's own left goal line the same touch gives a corner.
		Assert.Equal(Game.ShotResult.GoalKick, PlayingField.DetermineOutOfBoundsResult(new Vector3(58, 0.6f, 10)));
		Assert.Equal(Game.ShotResult.CornerKick, PlayingField.DetermineOutOfBoundsResult(new Vector3(-58, 0.6f, -10)));
		Assert.Equal(new Vector3(-55, 0.2f, -35), game.outOfBoundsPosition);
		PutBall(Vector3.zero, defender);
		Assert.Equal(Game.ShotResult.GoalKick, PlayingField.DetermineOutOfBoundsResult(new Vector3(-58, 0.6f, 10)));
	}

	[Fact]
	public void RestartGoesToTheSideThatDidNotTouchTheBallLast() {
		Play.Match();
		PlayerPiece defender = GameController.GetPlayer2PlayerPieces()[9];
		// Player one shot over the side line: the computer throws in where the ball crossed.
		PutBall(new Vector3(10, 0.6f, 40), null);
		// BallOutOfBounds takes the result worked out from the ball's spot; ReplayDone then
		// applies it, and 1.5 seconds let the restart settle.
		GameController.BallOutOfBounds(PlayingField.DetermineOutOfBoundsResult(ball.transform.position));
		GameController.ReplayDone();
		Play.Do("wait 1.5");
		Assert.Same(game.player2, game.currentPlayer);
		// The throw-in keeps x = 10 and moves z to the side line at 35.
		Assert.Equal(new Vector3(10, 0, 35), BallOnGround());
		Assert.Same(game.player2, game.playerPieceWithBall.player);

		// The computer's defender touched last before the side line: player one throws in.
		game.currentPlayer = game.player1;
		PutBall(new Vector3(-10, 0.6f, -40), defender);
		GameController.BallOutOfBounds(PlayingField.DetermineOutOfBoundsResult(ball.transform.position));
		GameController.ReplayDone();
		Play.Do("wait 1.5");
		Assert.Same(game.player1, game.currentPlayer);
		Assert.Same(game.player1, game.playerPieceWithBall.player);

		// The computer's defender touched last before the goal line: player one takes the corner.
		game.currentPlayer = game.player1;
		PutBall(new Vector3(58, 0.6f, -10), defender);
		game.shotResult = Game.ShotResult.Dribble;
		GameController.BallOutOfBounds(PlayingField.DetermineOutOfBoundsResult(ball.transform.position));
		// BallOutOfBounds stores the result in shotResult, replacing the Dribble set above.
		Assert.Equal(Game.ShotResult.CornerKick, game.shotResult);
		GameController.ReplayDone();
		Play.Do("wait 0.1");
		Assert.Same(game.player1, game.currentPlayer);
		// The corner goes to the flag on the ball's side of the computer's goal line: (55, 0,
		// -35).
		Assert.Equal(new Vector3(55, 0, -35), BallOnGround());

		// Player one touched last before the computer's goal line: the computer's keeper kicks.
		game.currentPlayer = game.player1;
		PutBall(new Vector3(58, 0.6f, 10), GameController.GetPlayer1PlayerPieces()[9]);
		game.shotResult = Game.ShotResult.Dribble;
		GameController.BallOutOfBounds(PlayingField.DetermineOutOfBoundsResult(ball.transform.position));
		GameController.ReplayDone();
		Play.Do("wait 0.1");
		Assert.Same(game.player2, game.currentPlayer);
		Assert.Same(GameController.GetPlayer2GoalKeeper(), game.playerPieceWithBall);
		// The goal kick is taken from the middle, four units in from the right goal line at 55.
		Assert.Equal(new Vector3(51, 0, 0), BallOnGround());
		Assert.Contains("outOfBounds", Engine.Sounds);
		Play.NoErrors();
	}

	[Fact]
	public void AfterAPassOneMoveEndsTheTurnAndTheFoulPlayClockRuns() {
		Play.MoveTurn(Game.ShotResult.Pass);
		// After a pass the move prompt shows the twenty-second foul-play clock.
		Play.Showing("0:20", "Player 1: move");
		PlayerPiece moved = GameController.GetPlayer1PlayerPieces()[0];
		Vector3 before = moved.transform.position;
		Human.MoveAPiece();
		Play.Do("wait 0.5");
		// Piece 0 is the first piece MoveAPiece finds clear, as piece 8 holds the ball; precision
		// 0 compares x rounded to whole units.
		Assert.Equal(before.x + 5, moved.transform.position.x, 0);
		Assert.Equal(0, moved.transform.position.y, 1);
		// One move after a pass ends the turn, so the computer moves next.
		Assert.Same(game.player2, game.currentPlayer);
		Assert.Equal(Game.State.Moving, game.state);
		Play.NoErrors();
	}

	[Fact]
	public void AfterADribbleMovesGoOnUntilTheTimeRunsOut() {
		Play.MoveTurn(Game.ShotResult.Dribble);
		// After a dribble the prompt shows five seconds of move time instead of the foul clock.
		Play.Showing("Player 1: move : 5");
		Play.NotShowing("0:20");
		Human.MoveAPiece();
		Play.Do("wait 1");
		Human.MoveAPiece();
		Assert.Same(game.player1, game.currentPlayer);
		// After two moves and a one-second wait, 1 to 4 seconds of move time remain; waiting that
		// long passes the turn.
		Assert.InRange(game.moveTimeLeft, 1, 4);
		Play.Showing("Player 1: move : " + game.moveTimeLeft);
		Play.Do("wait " + game.moveTimeLeft);
		Assert.Same(game.player2, game.currentPlayer);
		Play.NoErrors();
	}

	[Fact]
	public void ShotIsFollowedOutOfTheFieldAndReplayedWhileTheClockStands() {
		Play.MoveTurn(Game.ShotResult.Dribble);
		// Both sides move; then player one shoots toward the side line.
		Play.WaitFor(Game.State.Shooting);
		GameClock.Resume();
		// A press at (512, 384) moved 125 pixels right, each step given its own frame, must read
		// as power 0.5.
		Engine.Press(512, 384);
		Engine.Frame();
		Engine.Move(512 + 125, 384);
		Engine.Frame();
		Assert.Equal(0.5f, ShootingInterface.power, 2);
		// Releasing at x 762, 250 pixels right of the press, fires the shot.
		Play.Do("release 762 384");
		Play.WaitFor(Game.State.ReplayingShot);
		Assert.Equal(Game.ShotResult.ThrowIn, game.shotResult);
		float clock = game.time;
		Play.Do("wait 0.2");
		// The game clock must stand still during the replay: 0.2 seconds later the time is
		// unchanged.
		Assert.Equal(clock, game.time);
		// The replay must have recorded more than ten ball positions.
		Assert.True(game.shotToReplay.positions.Count > 10);
		while (game.state == Game.State.ReplayingShot) Play.Do("wait 0.1");
		Assert.Same(game.player2, game.currentPlayer);
		// The restart may be read in either of these states once the replay has finished.
		Assert.Contains(game.state, new[] { Game.State.ThrowInSetup, Game.State.MovingPlayerWithBall });
		Play.NoErrors();
	}

	/// <summary>
	/// The computer moves with the ball at the given piece; this gives the first pieces that it
	/// carries, each as where it was lifted and where it was set down.
	/// </summary>
	static List<Vector3[]> ComputerMoves(PlayerPiece withBall, int count) {
		Play.Turn(Game.ShotResult.Dribble, game.player2, withBall);
		List<Vector3[]> moves = new List<Vector3[]>();
		PlayerPiece carried = null;
		Vector3 from = Vector3.zero;
		// At most 250 frames are watched, so fewer moves than asked for can come back.
		for (int frame = 0; frame < 250 && moves.Count < count; frame++) {
			Engine.Frame();
			// A carried piece counts as set down once its rigidbody is no longer kinematic, and
			// its position then ends the move.
			if (carried != null && !carried.rigidbody.isKinematic) {
				moves.Add(new[] { from, carried.transform.position });
				carried = null;
			}
			// The first kinematic computer piece in list order is taken as the piece being
			// carried.
			if (carried == null && (carried = GameController.GetPlayer2PlayerPieces().Find(p => p.rigidbody.isKinematic)) != null) from = carried.transform.position;
		}
		return moves;
	}

	[Fact]
	public void ComputerPieceWhoseStepWouldLeaveTheFieldMovesAroundItsOwnSpot() {
		Play.Match("Play", "Hard");
		List<PlayerPiece> computer = GameController.GetPlayer2PlayerPieces();
		// Attacking, from player one's goal line: a step forward would cross it.
		for (int i = 0; i < 10; i++) computer[i].transform.position = new Vector3(-50, 0, i * 6 - 27);
		Vector3[] move = ComputerMoves(computer[9], 1)[0];
		Assert.InRange(move[1].x - move[0].x, -6, 6);

		// Defending at its own goal line, with player one's side all in its own half: after the
		// block, each step back would cross the line.
		Play.Match("Play", "Hard");
		computer = GameController.GetPlayer2PlayerPieces();
		for (int i = 0; i < 10; i++) {
			computer[i].transform.position = new Vector3(50, 0, i * 6 - 27);
			GameController.GetPlayer1PlayerPieces()[i].transform.position = new Vector3(-20, 0, i * 6 - 27);
		}
		// Of the first three moves the first, the block, is dropped, and only moves that start
		// past x = 45 are kept.
		List<Vector3[]> moves = ComputerMoves(GameController.GetPlayer1PlayerPieces()[9], 3).GetRange(1, 2).FindAll(m => m[0].x > 45);
		Assert.NotEmpty(moves);
		Assert.All(moves, m => Assert.InRange(m[1].x - m[0].x, -6, 6));
		Play.NoErrors();
	}

	static void ShootOut(int round, int score1, int score2) {
		game.currentPlayer = game.player2;
		game.round = round;
		game.player1Score = score1;
		game.player2Score = score2;
		game.shotResult = Game.ShotResult.Miss;
		// Sets the round and scores as after player two's missed kick in that round, then lets
		// ReplayDone start the next round or end the game.
		GameController.ReplayDone();
		Play.Do("wait 0.1");
	}

	[Fact]
	public void ShootOutEndsAfterItsRoundsOrWhenTheLeadCannotBeCaught() {
		Play.Match("Penalty shoot-out", "Two players");
		EndGameGUI end = Object.FindObjectOfType<EndGameGUI>();
		// Round 3 at 2-0 becomes round 4; a lead of 2 is not more than the 5 - 4 + 1 = 2 kicks
		// left, so the shoot-out goes on.
		ShootOut(3, 2, 0);
		Assert.Equal(4, game.round);
		Assert.False(end.enabled);
		Assert.Equal(Game.State.PenaltyKickSetup, game.state);
		// Level at 3-3 after five rounds, so a sixth round is played.
		ShootOut(5, 3, 3);
		Assert.Equal(6, game.round);
		Assert.False(end.enabled);
		// Round 3 at 3-0 becomes round 4, and a lead of 3 beats the 2 kicks left, so the end
		// window opens.
		ShootOut(3, 3, 0);
		Assert.True(end.enabled);
		Play.Do("wait 1");
		Play.Showing("Game over", "3-0", "Player 1 wins!");

		Play.Match("Penalty shoot-out", "Two players");
		// Past five rounds a lead of one ends it: 3-4 in round 6 gives player 2 the win.
		ShootOut(6, 3, 4);
		Play.Do("wait 1");
		Play.Showing("Game over", "Player 2 wins!");
		Play.NoErrors();
	}
}
