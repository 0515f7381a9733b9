using UnityEngine;

/// <summary>
/// Test-scene helper: after delay seconds it switches the camera to follow the ball, returns the
/// ball to its start when it falls below y -50, and labels the score and the current player.
/// </summary>
public class TestGUI : MonoBehaviour {

	public Transform ball;
	public float delay;
	
	public ShootingInterface shootingInterface;
	
	public Texture2D whitePixel;
	
	public float powerBarWidth;
	public float powerBarHeight;
	public float powerBarMargin;
	public float powerBarPadding;
	public Color powerBarColor;
	public Color powerBarBackgroundColor;

	public GUIStyle textStyle;

	private Vector3 ballResetPosistion;
	private Vector3 cameraResetPosition;
	private float startTime;
	private bool started;
	
	void Start () {
		// Captured once, so every respawn returns to the scene's starting spot.
		ballResetPosistion = ball.position;
		
		startTime = Time.time;
		started = false;
	}
	
	void Update(){
		// The started flag makes this a one-time switch.
		if(!started && Time.time > startTime+delay){
			CameraController.instance.state = CameraController.State.FollowingBall;
			started = true;
		}
		
		//reset level if player falls out of level
		if(ball.position.y<-50){

			// The ball comes back at rest.
			ball.position = ballResetPosistion;
			ball.rigidbody.velocity = Vector3.zero;
			// The camera is reset along with the ball.
			CameraController.instance.Reset();
		}
	}
	
	void OnGUI(){
		if(GameController.currentGame != null){
			
			// Shown as, e.g., "3 - 1" in a 100-pixel box centered at the top.
			GUI.Label(new Rect((Screen.width-100)/2,10,100,30),GameController.currentGame.player1Score+" - "+GameController.currentGame.player2Score, textStyle);
	
			if(GameController.currentGame.currentPlayer!=null){
				// Placed 10 pixels from the top right, inside a 100-pixel box.
				GUI.Label(new Rect((Screen.width-110),10,100,30),GameController.currentGame.currentPlayer.name, textStyle);
			}
		}
	}
}
