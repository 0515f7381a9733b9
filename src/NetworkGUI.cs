using UnityEngine;

/// <summary>
/// Builds a centered text style from the inspector font and color at Start; OnGUI draws nothing.
/// </summary>
public class NetworkGUI : MonoBehaviour {

	public Font font;
	public Color textColor;
	
	private GUIStyle _textStyle;

	void Start(){
		_textStyle = new GUIStyle();
		_textStyle.font= font;
		_textStyle.normal.textColor = textColor;
		_textStyle.alignment = TextAnchor.MiddleCenter;
	}

	void OnGUI () {
	
	}
}
