using UnityEngine;

/// <summary>
/// While _splashing is set, draws _textToSplash over the whole screen in splashStyle, clearing the
/// flag once splashTime seconds have passed since _splashStart. Start records the latest instance
/// in a static field and warns if one was already set.
/// </summary>
public class SplashGUIController : MonoBehaviour {

	//seconds
	public float splashTime;
	public GUIStyle splashStyle;
	
	private static SplashGUIController _instance;
	private bool _splashing = false;
	private float _splashStart = 0;
	private string _textToSplash = string.Empty;

	// Use this for initialization
	void Start () {
		if(_instance!=null){
			Debug.LogWarning("More than one SplashGUIController detected. Unpredicted behaviour might occur.");
		}
		
		_instance = this;
	}
	
	void OnGUI(){
		if(_splashing){
			GUI.Label(new Rect(0,0,Screen.width,Screen.height),_textToSplash,splashStyle);
			
			if(Time.time-_splashStart>splashTime){
				_splashing = false;
			}
		}
	}
}
