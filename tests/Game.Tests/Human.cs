using System.Collections.Generic;
using System.Globalization;
using Flickball.DataModel;
using UnityEngine;

/// <summary>
/// Plays the human sides of a match through the example's typed commands, working out where to
/// press from what the camera sees, and notes what happens on the way.
/// </summary>
static class Human {
	public static readonly HashSet<Game.State> statesSeen = new HashSet<Game.State>();
	public static readonly HashSet<Game.ShotResult> resultsSeen = new HashSet<Game.ShotResult>();
	public static readonly HashSet<Player> shooters = new HashSet<Player>();

	static Game game { get { return GameController.currentGame; } }

	static Vector2 OnScreen(Vector3 position) {
		Vector3 p = Camera.main.WorldToScreenPoint(position);
		return new Vector2(p.x, Screen.height - p.y);
	}

	static string Drag(Vector2 from, Vector2 to) {
		return string.Format(CultureInfo.InvariantCulture, "drag {0:F1} {1:F1} {2:F1} {3:F1} 0.2", from.x, from.y, to.x, to.y);
	}

	/// <summary>
	/// Pulls back away from the goal that the current side attacks, hard enough for the ball to
	/// land in it.
	/// </summary>
	public static void ShootAtGoal() {
		shooters.Add(game.currentPlayer);
		Vector3 ball = GameController.GetBall().transform.position;
		Vector3 goal = new Vector3(game.currentPlayer == game.player1 ? 57 : -57, 0, 0);
		Vector3 toGoal = new Vector3(goal.x - ball.x, 0, goal.z - ball.z);
		ShootingInterface shooting = Object.FindObjectOfType<ShootingInterface>();
		float angle = shooting.launchAngle * Mathf.Deg2Rad;
		float speed = Mathf.Sqrt(toGoal.magnitude * -Physics.gravity.y / Mathf.Sin(2 * angle));
		float pull = Mathf.Min(speed / shooting.maxSpeed, 1) * shooting.pullForFullPower;
		Transform view = Camera.main.transform;
		Vector3 right = new Vector3(view.right.x, 0, view.right.z).normalized, up = new Vector3(view.up.x, 0, view.up.z).normalized;
		Vector3 direction = toGoal.normalized;
		Vector2 from = new Vector2(512, 384);
		Vector2 to = from - new Vector2(Vector3.Dot(direction, right), -Vector3.Dot(direction, up)) * pull;
		Play.Do(Drag(from, to));
	}

	/// <summary>
	/// Carries one of the side's movable pieces five units toward the goal it attacks, along a way
	/// clear of opponents.
	/// </summary>
	public static void MoveAPiece() {
		Vector3 step = (game.currentPlayer == game.player1 ? Vector3.right : Vector3.left) * 5;
		foreach (PlayerPiece piece in GameController.GetCurrentPlayerPieces()) {
			if (piece == game.playerPieceWithBall || !Clear(piece.transform.position, step)) continue;
			Play.Do(Drag(OnScreen(piece.transform.position), OnScreen(piece.transform.position + step)));
			return;
		}
	}

	static bool Clear(Vector3 from, Vector3 step) {
		List<PlayerPiece> opponents = new List<PlayerPiece>(GameController.GetOpenentPlayerPieces()) { GameController.GetOponentGoalKeeper() };
		for (float t = 0; t <= 1; t += 0.1f)
			foreach (PlayerPiece opponent in opponents)
				if (Vector3.Distance(from + step * t, opponent.transform.position) < 4) return false;
		return true;
	}

	public static void ChooseFormation(string formation = "4-3-2-1") {
		Play.Do("click " + formation, "wait 0.5", "click OK", "wait 1");
	}

	/// <summary>
	/// Plays until the end-of-game window is up, or the time runs out.
	/// </summary>
	public static void PlayMatch(float seconds) {
		statesSeen.Clear();
		resultsSeen.Clear();
		shooters.Clear();
		for (float start = Time.time; Time.time - start < seconds && !Object.FindObjectOfType<EndGameGUI>().enabled;) {
			statesSeen.Add(game.state);
			resultsSeen.Add(game.shotResult);
			bool human = game.currentPlayer.type == Player.Type.Human;
			if (Object.FindObjectOfType<TeamFormationWindow>().enabled) ChooseFormation();
			else if (Object.FindObjectOfType<GameMessageWindow>().enabled) Play.Do("click OK", "wait 1");
			else if (FlickoffController.showFlickOffButton) Play.Do("click " + Localization.Text("splash-flickoff"));
			else if (human && game.state == Game.State.Shooting && GameController.GetBall().rigidbody.velocity == Vector3.zero) ShootAtGoal();
			else if (human && game.state == Game.State.Moving && Object.FindObjectOfType<PieceMovingInterface>().enabled) { MoveAPiece(); Play.Do("wait 0.1"); }
			else Play.Do("wait 0.1");
		}
		Play.Do("wait 1");
	}
}
