using UnityEngine;

/// <summary>
/// The game's camera: an overview of the field, or following the ball.
/// </summary>
public class CameraController : MonoBehaviour {
	public enum State { FollowingBall, LookingAtPlayingField }

	public static CameraController instance;
	public State state;

	private void Awake() {
		instance = this;
	}

	public void Reset() {
		throw new System.NotImplementedException("issue 4: camera states");
	}

	public void ResetFieldViewPosition() {
		throw new System.NotImplementedException("issue 4: camera states");
	}

	public void SetupForShot() {
		throw new System.NotImplementedException("issue 4: camera states");
	}
}
