using UnityEngine;

/// <summary>
/// The game's camera. Looking at the playing field it shows the whole field from above, with +z at
/// the top of the screen; following the ball it looks down on the ball from behind, toward the
/// goal the current player attacks, so that the top of the screen points at that goal.
/// </summary>
public class CameraController : MonoBehaviour {
	public enum State { FollowingBall, LookingAtPlayingField }

	public static CameraController instance;
	public State state;

	public float fieldViewHeight;
	public float fieldViewSize;
	public float followDistance;
	public float followPitch;
	public float followSize;

	private Camera _camera;
	private float _followYaw;

	private void Awake() {
		instance = this;
		_camera = GetComponent<Camera>();
	}

	private void Update() {
		switch (state) {
			case State.LookingAtPlayingField:
				ResetFieldViewPosition();
				break;
			case State.FollowingBall:
				if (GameController.GetBall() != null) {
					transform.rotation = Quaternion.Euler(followPitch, _followYaw, 0);
					transform.position = GameController.GetBall().transform.position - transform.forward * followDistance;
					_camera.orthographicSize = followSize;
				}
				break;
		}
	}

	/// <summary>
	/// Back to the view of the whole field.
	/// </summary>
	public void Reset() {
		state = State.LookingAtPlayingField;
		ResetFieldViewPosition();
	}

	public void ResetFieldViewPosition() {
		transform.position = new Vector3(0, fieldViewHeight, 0);
		transform.rotation = Quaternion.Euler(90, 0, 0);
		_camera.orthographicSize = fieldViewSize;
	}

	/// <summary>
	/// Turns to look over the ball toward the goal the current player attacks.
	/// </summary>
	public void SetupForShot() {
		_followYaw = (GameController.currentGame.currentPlayer == GameController.currentGame.player1) ? 90 : 270;
		Update();
	}
}
