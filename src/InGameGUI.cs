/*
 * Draws the in-match HUD with immediate-mode GUI. It shows the elapsed time and the score with
 * drop shadows, a splash line, a countdown, both piece textures, the shot power bar, a flick-off
 * button, and either a flashing demo label or an invisible strip that opens the in-game menu.
 * Start builds the fixed rects and styles, records this object as the static instance and disables
 * the component, so nothing draws until it is enabled again. The static SplashText and SetTimer
 * write into that instance, so Start must have run before they are called. OnGUI reads live values
 * from GameController, ShootingInterface and FlickoffController on every frame.
 */
using UnityEngine;
using Flickball.DataModel;

public class InGameGUI : MonoBehaviour {
	
	public Texture2D whitePixel;
	
	public Color fontColor;
	public Color fontShadowColor;
	public float fontShadowOffset;
	
	public Font timeScoreFont;
	public Color timeScoreBackgroundColor;
	
	public Font splashFont;
	public Color splashBackgroundColor;
	
	public float boxMargins;
	public Vector2 timeSize;
	public Vector2 timerSize;
	public Vector2 scoreSize;
	public Vector2 splashSize;
	public float timeScoreSpace;
	
	public Texture player1;
	public Texture player2;
	
	public Rect player1PieceRect;
	public Rect player2PieceRect;
	
	public RenderTexture player1PieceTexture;
	public RenderTexture player2PieceTexture;
	
	public float splashTime;
	
	public float powerBarWidth;
	public float powerBarHeight;
	public float powerBarMargin;
	public float powerBarPadding;
	public Color powerBarColor;
	public Color powerBarBackgroundColor;
	public Color powerBarEmptyColor;
	
	public Texture2D redCircleTexture;
	public Font redCircleFont;
	public Color redCircleTextColor;
	
	private Rect _timeScoreRect;
	private Rect _timeRect;
	private Rect _timeShadowRect;
	private Rect _countDownTimerRect;
	private Rect _countDownTimerShadowRect;
	private Rect _scoreRect;
	private Rect _scoreShadowRect;
	private Rect _splashRect;
	
	private GUIStyle _timeScoreStyle;
	private GUIStyle _splashStyle;
	private GUIStyle _timerStyle;
	private string _textToSplash;
	private int _countDownTimer;
	
	private GUIStyle _redCircleStyle;
	
	private Rect _demoRect;
	private GUIStyle _demoStyle;
	
	private Color _timerColor;
	private Color _countDownTimerColor;
	/// <summary>
	/// The instance that ran Start last; if a second instance starts, a message is logged and the
	/// reference moves to the newer one.
	/// </summary>
	private static InGameGUI _instance;
	
	/// <summary>
	/// Multiplies the game's time before it is shown as minutes and seconds.
	/// </summary>
	private float _matchTimeNormalizer;
	
	private void Start () {
		if(_instance != null){
			Debug.Log("More than one instance of InGameGUI detected. There can only be one - McLeod");
		}
		_instance = this;
		
		_timeRect = new Rect(boxMargins, boxMargins, timeSize.x, timeSize.y);
		_timeShadowRect = new Rect(_timeRect.x + fontShadowOffset, _timeRect.y + fontShadowOffset, _timeRect.width, _timeRect.height);
		
		_scoreRect = new Rect(boxMargins + timeSize.x + timeScoreSpace, boxMargins, scoreSize.x, scoreSize.y);
		_scoreShadowRect = new Rect(_scoreRect.x + fontShadowOffset, _scoreRect.y + fontShadowOffset, _scoreRect.width, _scoreRect.height);
		
		// One background strip spans the time box, the gap between the boxes and the score box.
		_timeScoreRect = new Rect(boxMargins, boxMargins, timeSize.x + timeScoreSpace + scoreSize.x, timeSize.y);
		
		_timeScoreStyle = new GUIStyle();
		_timeScoreStyle.font = timeScoreFont;
		_timeScoreStyle.alignment = TextAnchor.MiddleCenter;
		
		_splashStyle = new GUIStyle();
		_splashStyle.font = splashFont;
		_splashStyle.alignment = TextAnchor.MiddleCenter;
		_splashStyle.normal.textColor = fontColor;
		
		// Copies the splash style, so the countdown uses the same font, alignment and starting
		// color.
		_timerStyle = new GUIStyle(_splashStyle);
		
		_redCircleStyle = new GUIStyle();
		_redCircleStyle.font = redCircleFont;
		_redCircleStyle.alignment = TextAnchor.MiddleCenter;
		_redCircleStyle.normal.background = redCircleTexture;
		_redCircleStyle.normal.textColor = redCircleTextColor;
		
		_demoRect = new Rect((Screen.width - splashSize.x)/2, Screen.height - boxMargins - splashSize.y, splashSize.x, splashSize.y);
		_demoStyle = new GUIStyle();
		_demoStyle.font = timeScoreFont;
		_demoStyle.alignment = TextAnchor.MiddleCenter;
		_demoStyle.normal.textColor = fontColor;
		
		enabled = false;
		
		_instance._matchTimeNormalizer = 18.0f;
	}
	
	private void Update () {
		// The countdown color only changes while a countdown is running.
		if(_countDownTimer > 0){
			ChangeCountDownFontColor();
		}
	}
	private void OnGUI () {	
		// These rects are rebuilt on every GUI pass, so they follow changes to the screen size.
		_splashRect = new Rect(Screen.width - boxMargins - splashSize.x, boxMargins, splashSize.x, splashSize.y);
		_countDownTimerRect = new Rect((Screen.width - timerSize.x)/2, 10, timerSize.x, timerSize.y);
		_countDownTimerShadowRect = new Rect((Screen.width - timerSize.x)/2 + fontShadowOffset, 10 + fontShadowOffset, timerSize.x, timerSize.y);
		
		GUI.color = timeScoreBackgroundColor;
		GUI.DrawTexture(_timeScoreRect, whitePixel);
		
		if(!string.IsNullOrEmpty(_textToSplash)){
			GUI.color = splashBackgroundColor;
			GUI.DrawTexture(_splashRect, whitePixel);	
		}
		
		string text = string.Format("{0}-{1}", GameController.currentGame.player1Score, GameController.currentGame.player2Score);
		
		GUI.color = Color.white;
		// Each text is drawn twice: first in the shadow color, shifted by fontShadowOffset, and
		// then in the main color on top. The style's color is switched between the two passes.
		_timeScoreStyle.normal.textColor = fontShadowColor;
		GUI.Label(_timeShadowRect, translateTime, _timeScoreStyle);
		GUI.Label(_scoreShadowRect, text, _timeScoreStyle);
		
		_timeScoreStyle.normal.textColor = fontColor;
		GUI.Label(_timeRect, translateTime, _timeScoreStyle);
		GUI.Label(_scoreRect, text, _timeScoreStyle);
		
		// During a timed move the seconds left are added after the splash text, for example "text
		// : 5".
		if(GameController.currentGame.state == Game.State.Moving && GameController.IsMovementTimed()){
			GUI.Label(_splashRect, string.Format("{0} : {1}", _textToSplash, GameController.currentGame.moveTimeLeft), _splashStyle);	
		}else{
			GUI.Label(_splashRect, _textToSplash, _splashStyle);	
		}
		
		if(_countDownTimer > 0){
			_timerStyle.normal.textColor = fontShadowColor;
			GUI.Label(_countDownTimerShadowRect, _textToTimer, _timerStyle);
			
			_timerStyle.normal.textColor = _countDownTimerColor;
			GUI.Label(_countDownTimerRect, _textToTimer, _timerStyle);
		}
		
		GUI.DrawTexture(player1PieceRect, player1PieceTexture);
		GUI.DrawTexture(player2PieceRect, player2PieceTexture);
		
		GUI.color = Color.white;
		// Above 0.9 power the whole bar shakes by up to 2 pixels each way on every frame.
		if(ShootingInterface.power > 0){
			Vector2 offset = Vector2.zero;
			if(ShootingInterface.power > 0.9f){
				offset = new Vector2(Random.value * 4 - 2, Random.value * 4 - 2);
			}
			GUI.color = powerBarBackgroundColor;
			GUI.DrawTexture(new Rect(offset.x + (Screen.width - powerBarWidth)/2, offset.y + (Screen.height - powerBarHeight)/2, powerBarWidth, powerBarHeight), whitePixel);
			
			// Example: width 200 and padding 5 give an inner width of 190. At power 0.5 the filled
			// part is 95 wide, and the empty part covers the other 95, starting where the filled
			// part ends.
			float innerWidth = powerBarWidth - 2 * powerBarPadding;
			float innerHeight = powerBarHeight - 2 * powerBarPadding;
			float filledWidth = innerWidth * ShootingInterface.power;
			
			GUI.color = powerBarColor;
			GUI.DrawTexture(new Rect(offset.x + (Screen.width - innerWidth)/2, offset.y + (Screen.height - powerBarHeight)/2 + powerBarPadding, filledWidth, innerHeight), whitePixel);
			
			GUI.color = powerBarEmptyColor;
			GUI.DrawTexture(new Rect(offset.x + (Screen.width - innerWidth)/2 + filledWidth, offset.y + (Screen.height - powerBarHeight)/2 + powerBarPadding, innerWidth - filledWidth, innerHeight), whitePixel);
		}
		
		if(FlickoffController.showFlickOffButton)
			if(GUI.Button(new Rect((Screen.width-redCircleTexture.width)/2 ,(Screen.height-redCircleTexture.height)/2, redCircleTexture.width, redCircleTexture.height), Localization.Text("splash-flickoff"), _redCircleStyle))
			{
				FlickoffController.Flickoff();
			}
		
		if(GameController.currentGame.type == Game.Type.Demo){
			_demoRect = new Rect((Screen.width - splashSize.x)/2, Screen.height - boxMargins - splashSize.y, splashSize.x, splashSize.y);
			// Alpha follows a sine wave between 0 and 1, repeating every π seconds.
			GUI.color = new Color(1, 1, 1, (Mathf.Sin(Time.time * 2) + 1) / 2);
			GUI.Label(_demoRect, Localization.Text("demo-flashing-text"), _demoStyle);
		}else{
			// A fully transparent button across the top strip, as tall as the time and score box,
			// so tapping the top of the screen outside a demo opens the in-game menu.
			GUI.color = new Color(0, 0, 0, 0);
			if(GUI.Button(new Rect(0, 0, Screen.width, _timeScoreRect.height), whitePixel)){
				MasterController.ShowInGameMenu();	
			}
		}
	}
	
	public static void SplashText(string text) {
		_instance._textToSplash = text;
	}
	
	public static void SetTimer (float time) {
		// Rounds up, so 4.2 seconds shows as 5.
		_instance._countDownTimer = Mathf.CeilToInt(time);
	}
	
	private string _textToTimer {
		get {
			// Pads single digits: 7 gives "0:07" and 12 gives "0:12".
			return _countDownTimer >= 10 ? "0:" + _countDownTimer : "0:0" + _countDownTimer;
		}
	}
	
	private void ChangeCountDownFontColor () {
		// Pure white at 20 seconds and pure red at 0; at 10 seconds it is halfway between. Larger
		// counts give a negative factor, which Color.Lerp clamps to white.
		_countDownTimerColor = Color.Lerp (Color.white, Color.red, (20.0f - _countDownTimer) / 20.0f);
	}
	
	private string translateTime {
		get {
            // The product is truncated to whole seconds: a game time of 10 gives 180, which shows
            // as "3:00".
            int time = (int)(GameController.currentGame.time * _matchTimeNormalizer);
			return string.Format("{0}:{1}", time / 60, (time % 60).ToString("D2"));
		}
	}
}
