/*
 * Runs the ball's kick-off: once the game enters the Flickoff state, Update holds the ball frozen
 * and spinning at a set height until Flickoff launches it, then waits for it to settle or time out
 * before calling GameController.FlickOffDone. Flickoff is called automatically when both players
 * are AI, and otherwise from outside while showFlickOffButton is true. On a network client only
 * the two flags are tracked and the launch is handed to GameController.RemoteFlickoff. All static
 * members go through the one instance stored by Start, so Start must run before any of them is
 * used.
 */
using UnityEngine;

public class FlickoffController : MonoBehaviour
{
	public float height;
	public float initialRotationSpeed;
	public float minVerticalSpeed;
	public float maxVerticalSpeed;
	public float maxHorizontalSpeed;
	public float maxTime;
	private static FlickoffController _instance;
	
	private bool _flickingOff;
	
	private bool _ballFlying;
    
    private float _startTime = 0f;
	
    public static bool showFlickOffButton
    {
        get
        {
            // True only between entering the flickoff state and launching the ball.
            return _instance._flickingOff && !_instance._ballFlying;
        }
    }
    
	void Start()
	{
		if( _instance != null ) {
			Debug.LogWarning("More than one FlickoffController found. There can only be one -McLeod");
		}
		_instance = this;
		
		_flickingOff = false;
		_ballFlying = false;
		
	}
	
	public static void ResetFlickOffController()
	{
		_instance._flickingOff = false;
		_instance._ballFlying = false;
	}
	
	void Update()
	{
        if( GameController.currentGame == null )
        {
            return;
        }
        // Physics is driven here only in local games or on the network server.
        if ( GameController.currentGame.type != Flickball.DataModel.Game.Type.MultiPlayerNetwork || Network.isServer ) {
            if( !_flickingOff && GameController.currentGame.state == Flickball.DataModel.Game.State.Flickoff )
            {
                _flickingOff = true;
                // Kinematic keeps the ball hovering at the kick-off point instead of falling under
                // gravity.
                GameController.GetBall().rigidbody.isKinematic = true;
                GameController.GetBall().transform.position = new Vector3 (0.0f, height, 0.0f);
            }
            
            if( _flickingOff && !_ballFlying )
            {
                // Rotation comes from Time.time, so the ball turns initialRotationSpeed degrees
                // per second about z while tilted 90 degrees about x.
                GameController.GetBall().transform.rotation = Quaternion.Euler (90.0f, 0.0f, Time.time * initialRotationSpeed);
                // With no human player there is no one to press the button, so the launch happens
                // on the first frame of waiting.
                if( GameController.currentGame.player1.type == Flickball.DataModel.Player.Type.AI  && GameController.currentGame.player2.type == Flickball.DataModel.Player.Type.AI )
                {
                    Flickoff();
                }
            }
            if( _ballFlying )
            {
                // The flickoff ends when the ball has stopped or when maxTime seconds have passed
                // since launch, whichever comes first.
                if((GameController.GetBall().rigidbody.velocity == Vector3.zero && GameController.GetBall().rigidbody.angularVelocity == Vector3.zero) || Time.time > (_startTime + maxTime))
                {
                    // Clearing both flags lets the next Flickoff state start the sequence again.
                    _flickingOff = false;
                    _ballFlying = false;
                    GameController.FlickOffDone();
                }
            }
        }
        else
        {
            if( !_flickingOff && GameController.currentGame.state == Flickball.DataModel.Game.State.Flickoff )
            {
                _flickingOff = true;
            }
        }
	}
    
	public static void Flickoff()
	{
		SoundController.PlayBallShot();
		SoundController.PlayFlickoff();
        if ( GameController.currentGame.type != Flickball.DataModel.Game.Type.MultiPlayerNetwork || Network.isServer ) {
            GameController.GetBall().rigidbody.isKinematic = false;
            GameController.GetBall().rigidbody.WakeUp();
            // Horizontal parts fall in plus or minus maxHorizontalSpeed, vertical in min to max;
            // with maxHorizontalSpeed 4 and Random.value 0.25, x is 4 × 0.5 = 2, and with min 5,
            // max 9 and 0.5, y is 7.
            GameController.GetBall().rigidbody.velocity = new Vector3(_instance.maxHorizontalSpeed * (1.0f - 2.0f * Random.value), (_instance.maxVerticalSpeed - _instance.minVerticalSpeed) * Random.value + _instance.minVerticalSpeed, _instance.maxHorizontalSpeed * (1.0f - 2.0f * Random.value));
            GameController.GetBall().rigidbody.angularVelocity = new Vector3(0.0f, 0.0f, _instance.initialRotationSpeed * Random.value);
            _instance._ballFlying = true;
            // Start time for the maxTime cut-off checked in Update.
            _instance._startTime = Time.time;
            // Zeroes the game time and starts the clock.
            GameClock.Begin();
        }
        else
        {
            // Marks the ball as flying so the client hides its button.
            _instance._ballFlying = true;
            GameController.RemoteFlickoff();
        }
	}
}
