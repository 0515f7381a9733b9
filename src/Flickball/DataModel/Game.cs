/*
 * Shared match record: scores, both players, whose turn it is, which piece holds the ball, match
 * settings, the current phase in state, and counters plus a recorded Shot for the current
 * sequence. It holds no logic. The AI scripts read state, difficulty, currentPlayer and
 * playerPieceWithBall through GameController.currentGame to decide what to do each frame.
 */
using UnityEngine;

namespace Flickball.DataModel
{
    public class Game
    {
        public enum State { Intializing, Setup, Ready, Flickoff, Kickoff, Moving, ResolvingMove, ShootingSetup, 
            Shooting, ReplayingShot, DeterminatingClosestPlayer, MovingPlayerWithBall, ThrowInSetup, GoalKickSetup, 
            Goal, CornerKickSetup, KickoffSetup, FreeKickSetup, PenaltyKickSetup, FoulPlaySetup, Pause };

        public enum Type { SinglePlayer, MultiPlayerNetwork, MultiPlayerHotseat, Demo };

        public enum Mode { Normal, PenaltyShootOff };

        public enum EndGameCondition { Goals, Minutes, Rounds };

        public enum Difficulty { Easy, Normal, Hard };

        public enum ShotResult { Dribble, Pass, Goal, ThrowIn, GoalKick, CornerKick, FreeKick, PenaltyKick, Miss };

        public int player1Score = 0;
        public int player2Score = 0;
        public Player player1;
        public Player player2;
        public Player currentPlayer;
        public PlayerPiece playerPieceWithBall;
        public float time = 0;
        /// <summary>
        /// MovingAI writes this: whole seconds left in a timed movement phase, or the full
        /// movementTime when movement is untimed.
        /// </summary>
        public int moveTimeLeft = 0;
        public Type type;
        public Mode mode;
        public EndGameCondition endGameCondition;
        public int endGameConditionAmount;
        public Difficulty difficulty;
        public State state = State.Intializing;
        public Game.ShotResult shotResult;
        public int numberOfShotsInRow = 0;
        public int numberOfDribblesInRow = 0;
        public Shot shotToReplay;

        public Vector3 outOfBoundsPosition;

        public int round = 1;
    }
}
