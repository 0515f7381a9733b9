using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Flickball.DataModel;

/// <summary>
/// Takes a shot and follows it. A human presses anywhere, pulls back away from where the ball
/// should go and lets go; ShootingAI calls Shoot directly. The shot is followed to its end, also
/// while this component is disabled, then replayed.
/// </summary>
public class ShootingInterface : MonoBehaviour {
	/// <summary>
	/// How far the human has pulled, from 0 to 1; InGameGUI shows it as the power bar.
	/// </summary>
	public static float power;

	public float angularDrag;
	public float maxAngularVelocity;
	public float maxSpeed;
	public float maxPower;
	/// <summary>
	/// How steeply the ball leaves the ground, in degrees.
	/// </summary>
	public float launchAngle;
	/// <summary>
	/// The pull, in pixels, that gives full power.
	/// </summary>
	public float pullForFullPower;
	/// <summary>
	/// Sideways force on the ball per ball radius of cross translation.
	/// </summary>
	public float curveForce;
	/// <summary>
	/// A shot ends when the ball rests, or after this many seconds.
	/// </summary>
	public float maxShotTime;

	public event System.Action shotEvent;

	private bool _aiming;
	private bool _shooting;
	private Vector3 _pressPosition;

	private void Update() {
		if (_shooting || GameController.currentGame.state != Game.State.Shooting) {
			return;
		}
		if (Input.GetMouseButtonDown(0)) {
			_aiming = true;
			_pressPosition = Input.mousePosition;
		}
		if (!_aiming) {
			return;
		}
		Vector3 pull = _pressPosition - Input.mousePosition;
		power = Mathf.Min(pull.magnitude / pullForFullPower, maxPower);
		if (Input.GetMouseButtonUp(0)) {
			_aiming = false;
			// The ball goes the way the pull points on screen; the camera tells which way that is
			// on the field.
			Transform view = CameraController.instance.transform;
			Vector3 up = new Vector3(view.up.x, 0, view.up.z).normalized;
			Vector3 right = new Vector3(view.right.x, 0, view.right.z).normalized;
			Vector3 direction = (right * pull.x + up * pull.y).normalized;
			float shotPower = power;
			power = 0;
			if (shotPower > 0 && direction != Vector3.zero) {
				Shoot(shotPower, Vector3.zero, -direction * BallRadius());
			}
		}
	}

	private float BallRadius() {
		return GameController.GetBall().GetComponentInChildren<MeshCollider>().bounds.size.x / 2;
	}

	/// <summary>
	/// The ball leaves at launchAngle with power times maxSpeed, away from translation (the side of
	/// the ball it is hit on), and curves toward crossTranslation.
	/// </summary>
	public void Shoot(float power, Vector3 crossTranslation, Vector3 translation) {
		if (_shooting) {
			return;
		}
		GameObject ball = GameController.GetBall();
		Vector3 away = -new Vector3(translation.x, 0, translation.z).normalized;
		ball.rigidbody.isKinematic = false;
		ball.rigidbody.WakeUp();
		ball.rigidbody.velocity = (away * Mathf.Cos(launchAngle * Mathf.Deg2Rad) + Vector3.up * Mathf.Sin(launchAngle * Mathf.Deg2Rad)) * power * maxSpeed;
		ball.rigidbody.angularVelocity = Vector3.Cross(Vector3.up, crossTranslation) / BallRadius() * maxAngularVelocity;
		ball.GetComponent<BallController>().SetCurviness(crossTranslation / BallRadius() * curveForce);
		SoundController.PlayBallShot();
		if (shotEvent != null) {
			shotEvent();
		}
		StartCoroutine(FollowShot(ball));
	}

	private IEnumerator FollowShot(GameObject ball) {
		_shooting = true;
		Game game = GameController.currentGame;
		PlayerPiece shooter = game.playerPieceWithBall;
		Shot shot = new Shot();
		float startTime = Time.time;
		while (true) {
			yield return null;
			Record(shot, ball);
			// A touch of another piece of the shooting side makes the shot a pass.
			PlayerPiece touched = ball.GetComponent<BallController>().ballCollisionPlayerPiece;
			if (touched != null && touched != shooter && touched.player == game.currentPlayer && game.shotResult == Game.ShotResult.Dribble) {
				game.shotResult = Game.ShotResult.Pass;
			}
			if (PlayingField.IsOutOfBounds(ball.transform.position)) {
				GameController.BallOutOfBounds(PlayingField.DetermineOutOfBoundsResult(ball.transform.position));
				break;
			}
			if (ball.rigidbody.velocity == Vector3.zero || Time.time - startTime > maxShotTime) {
				break;
			}
		}
		_shooting = false;
		GameController.ShotDone(shot);
		yield return StartCoroutine(Replay(game.shotToReplay, ball));
		GameController.ReplayDone();
	}

	private static void Record(Shot shot, GameObject ball) {
		shot.positions.Add(ball.transform.position);
		shot.rotations.Add(ball.transform.rotation);
		Record(shot.player1Positions, shot.player1Rotations, GameController.GetPlayer1GoalKeeper(), GameController.GetPlayer1PlayerPieces());
		Record(shot.player2Positions, shot.player2Rotations, GameController.GetPlayer2GoalKeeper(), GameController.GetPlayer2PlayerPieces());
	}

	/// <summary>
	/// Index 0 is the keeper, 1 to 10 the other pieces.
	/// </summary>
	private static void Record(List<List<Vector3>> positions, List<List<Quaternion>> rotations, PlayerPiece keeper, List<PlayerPiece> pieces) {
		for (int i = 0; i < positions.Count; i++) {
			PlayerPiece piece = (i == 0) ? keeper : pieces[i - 1];
			positions[i].Add(piece.transform.position);
			rotations[i].Add(piece.transform.rotation);
		}
	}

	/// <summary>
	/// Plays the shot back at twice its speed; the ball is left at rest where the shot ended.
	/// </summary>
	private IEnumerator Replay(Shot shot, GameObject ball) {
		ball.rigidbody.isKinematic = true;
		for (int frame = 0; frame < shot.positions.Count; frame += 2) {
			Show(shot, ball, frame);
			yield return null;
		}
		Show(shot, ball, shot.positions.Count - 1);
		ball.rigidbody.isKinematic = false;
		ball.rigidbody.velocity = Vector3.zero;
		ball.rigidbody.angularVelocity = Vector3.zero;
	}

	private static void Show(Shot shot, GameObject ball, int frame) {
		ball.transform.position = shot.positions[frame];
		ball.transform.rotation = shot.rotations[frame];
		Place(shot.player1Positions, shot.player1Rotations, GameController.GetPlayer1GoalKeeper(), GameController.GetPlayer1PlayerPieces(), frame);
		Place(shot.player2Positions, shot.player2Rotations, GameController.GetPlayer2GoalKeeper(), GameController.GetPlayer2PlayerPieces(), frame);
	}

	private static void Place(List<List<Vector3>> positions, List<List<Quaternion>> rotations, PlayerPiece keeper, List<PlayerPiece> pieces, int frame) {
		for (int i = 0; i < positions.Count; i++) {
			PlayerPiece piece = (i == 0) ? keeper : pieces[i - 1];
			piece.transform.position = positions[i][frame];
			piece.transform.rotation = rotations[i][frame];
		}
	}
}
