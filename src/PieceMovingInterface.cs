using UnityEngine;
using Flickball.DataModel;

/// <summary>
/// The human's move phase: press one of the side's highlighted pieces, carry it over the field and
/// let go to drop it. An untimed turn allows one move; a timed turn allows moves until movementTime
/// runs out. A carried piece that touches an opponent's piece commits a foul.
/// </summary>
public class PieceMovingInterface : MonoBehaviour {
	public int movementTime;
	public float carryHeight;
	public float minBallDistance;
	/// <summary>
	/// The piece being carried, or null.
	/// </summary>
	public PlayerPiece piece;
	/// <summary>
	/// How near, in field units, a press must be to a piece to lift it.
	/// </summary>
	public float pickRadius;

	private float _startTime;
	private bool _done;

	public void Reset() {
		piece = null;
		_startTime = Time.time;
		_done = false;
	}

	private void Update() {
		Game game = GameController.currentGame;
		if (_done || game.state != Game.State.Moving) {
			return;
		}
		if (GameController.IsMovementTimed()) {
			game.moveTimeLeft = (int)(movementTime + 1 - (Time.time - _startTime));
			if (game.moveTimeLeft <= 0) {
				Drop();
				Finish();
				return;
			}
		}
		Vector3 point = PointOnField();
		if (Input.GetMouseButtonDown(0)) {
			Lift(point);
		}
		if (piece == null) {
			return;
		}
		piece.transform.position = GetValidPosition(new Vector3(point.x, carryHeight, point.z));
		PlayerPiece victim = Touched();
		if (victim != null) {
			Foul(victim);
			return;
		}
		if (Input.GetMouseButtonUp(0)) {
			Drop();
			if (!GameController.IsMovementTimed()) {
				Finish();
			}
		}
	}

	/// <summary>
	/// Where the pointer is on the ground, through the camera.
	/// </summary>
	private static Vector3 PointOnField() {
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		return ray.GetPoint(-ray.origin.y / ray.direction.y);
	}

	private void Lift(Vector3 point) {
		float nearest = pickRadius;
		foreach (PlayerPiece candidate in GameController.GetCurrentPlayerPieces()) {
			float distance = Vector3.Distance(new Vector3(candidate.transform.position.x, 0, candidate.transform.position.z), point);
			if (candidate != GameController.currentGame.playerPieceWithBall && distance < nearest) {
				nearest = distance;
				piece = candidate;
			}
		}
		if (piece != null) {
			piece.rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
			piece.rigidbody.isKinematic = true;
		}
	}

	private PlayerPiece Touched() {
		Bounds bounds = piece.collider.bounds;
		foreach (PlayerPiece opponent in GameController.GetOpenentPlayerPieces()) {
			if (opponent.collider.bounds.Intersects(bounds)) {
				return opponent;
			}
		}
		PlayerPiece keeper = GameController.GetOponentGoalKeeper();
		return keeper.collider.bounds.Intersects(bounds) ? keeper : null;
	}

	/// <summary>
	/// A foul in the mover's own penalty area gives the other side a penalty kick, anywhere else a
	/// free kick; GameController takes the fouler from here.
	/// </summary>
	private void Foul(PlayerPiece victim) {
		bool ownArea = (GameController.currentGame.currentPlayer == GameController.currentGame.player1) ? PlayingField.IsInsideLeftPenaltyArea(piece.transform.position) : PlayingField.IsInsideRightPenaltyArea(piece.transform.position);
		if (ownArea) {
			GameController.PenaltyKickCommited(victim);
		}
		else {
			GameController.FreeKickCommited(victim);
		}
	}

	/// <summary>
	/// The carried piece goes back to physics and falls where it is.
	/// </summary>
	private void Drop() {
		if (piece == null) {
			return;
		}
		piece.rigidbody.isKinematic = false;
		piece.rigidbody.velocity = Vector3.zero;
		piece.rigidbody.angularVelocity = Vector3.zero;
		piece.transform.localRotation = piece.GetDefaultRotation();
		piece.rigidbody.constraints = RigidbodyConstraints.None;
		piece.rigidbody.WakeUp();
		piece = null;
	}

	private void Finish() {
		_done = true;
		GameController.MovementDone();
	}

	/// <summary>
	/// The nearest point on the field that keeps minBallDistance from the ball; the height stays.
	/// </summary>
	public Vector3 GetValidPosition(Vector3 position) {
		Vector2 half = PlayingField.instance.bounds / 2;
		position.x = Mathf.Clamp(position.x, -half.x, half.x);
		position.z = Mathf.Clamp(position.z, -half.y, half.y);
		Vector3 ball = GameController.GetBall().transform.position;
		Vector3 away = new Vector3(position.x - ball.x, 0, position.z - ball.z);
		if (away.magnitude < minBallDistance) {
			away = (away == Vector3.zero) ? Vector3.right : away.normalized;
			position = new Vector3(ball.x, position.y, ball.z) + away * minBallDistance;
		}
		return position;
	}
}
