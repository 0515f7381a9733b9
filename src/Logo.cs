/*
 * Draws a title banner: a black bar with a faded texture below it, the logo text, a red bar and a
 * tagline, all at one shared alpha. Show and Hide go through the state property. Showing a
 * disabled component resets alpha to 0 and enables it, so it fades in from transparent. Update
 * raises or lowers alpha by fadeSpeed per second and disables the component once alpha drops below
 * zero, which also stops OnGUI drawing.
 */
using UnityEngine;

public class Logo : MonoBehaviour {
	
	public Texture2D whitePixel;
	public Texture2D fadedTexture;
	
	public float blackBarHeight;
	public float fadeBarHeight;
	
	public Font ixravikFont;
	public Font logoFont;
	public Color logoColor;
	public Vector2 logoPosition;
	public Vector2 ixravikLogoPosition;
	
	public Font redBarFont;
	public Color redBarColor;
	public float redBarWidth;
	public float redBarHeight;
	public Vector2 redBarHeightPosition;
	public Vector2 redBarTextPosition;
	
	private GUIStyle _logoStyle;
	private GUIStyle _ixravikLogoStyle;
	private GUIStyle _redBarStyle;
	
	public float alpha;
	public float fadeSpeed;
	
	private enum State {
		Hiding = 0,
		Showing = 1
	}
	
	private State _state;
	
	public int logoWidthOffset;
	
	private void Start () {
		_logoStyle = new GUIStyle();
		_logoStyle.normal.textColor = logoColor;
		_logoStyle.font = logoFont;
		
		_redBarStyle = new GUIStyle();
		_redBarStyle.normal.textColor = redBarColor;
		_redBarStyle.font = redBarFont;
		
		_ixravikLogoStyle = new GUIStyle();
		_ixravikLogoStyle.normal.textColor = logoColor;
		_ixravikLogoStyle.font = ixravikFont;
	}
	
	/// <summary>
	/// Acts only on a real change. Hiding needs no setup here, because Update fades the banner out
	/// and then disables it.
	/// </summary>
	private State state {
		get {
			return _state;
		}
		set {
			if(_state != value){
				switch(value) {
					case State.Showing:
						if(!enabled){
							alpha = 0.0f;
							enabled = true;
						}
						break;
				}
				_state = value;
			}
		}
	}
	
	private void Update () {
		switch(state) {
			case State.Showing:
				// The clamp happens only after alpha has passed 1, so for one frame it can sit
				// slightly above 1.
				if(alpha > 1.0f){
					alpha = 1.0f;	
				}else{
					alpha += fadeSpeed * Time.deltaTime;
				}
				break;
			case State.Hiding:
				// The test is strictly below zero, so the banner stays enabled for one more frame
				// at exactly 0.
				if(alpha < 0.0f){
					alpha = 0.0f;
					enabled = false;
				}else{
					alpha -= fadeSpeed * Time.deltaTime;
				}
				break;
		}
	}
	
	private void OnGUI () {
		GUI.color = SetAlpha(Color.black);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, blackBarHeight), whitePixel);
		// The faded texture starts where the black bar ends, and both use the same alpha.
		GUI.DrawTexture(new Rect(0, blackBarHeight, Screen.width, fadeBarHeight), fadedTexture);
		
		GUI.color = SetAlpha(Color.white);
		GUI.Label(new Rect(logoPosition.x, logoPosition.y*2, Screen.width - 2 * logoPosition.x, blackBarHeight - 2 * logoPosition.y), "KIDZ FLICK[BALL]", _logoStyle);
		
		GUI.color = SetAlpha (redBarColor);
        GUI.DrawTexture(new Rect(redBarHeightPosition.x, redBarHeightPosition.y, redBarWidth, redBarHeight), whitePixel);
		
		GUI.color = SetAlpha (Color.white);
		// The tagline starts to the right of the red bar, offset by redBarTextPosition, and is
		// vertically inset by twice that offset's y.
		GUI.Label(new Rect(redBarHeightPosition.x + redBarWidth + redBarTextPosition.x, redBarHeightPosition.y + redBarTextPosition.y,
            Screen.width - redBarWidth - redBarTextPosition.x, redBarHeight - 2 * redBarTextPosition.y), "more than a game", _redBarStyle);
	}
	
	/// <summary>
	/// Replaces the color's alpha instead of scaling it, so any alpha set on redBarColor or
	/// logoColor is ignored.
	/// </summary>
	private Color SetAlpha (Color color) {
		return new Color(color.r, color.g, color.b, alpha);
	}
	
	public void Show () {
		state = State.Showing;
	}
	
	public void Hide () {
		state = State.Hiding;
	}
}
