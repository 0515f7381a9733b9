using UnityEngine;
using System.Collections;

/// <summary>
/// Splash screen that picks a texture, font and text offset for the device class, then draws them
/// full screen with a pulsing localized prompt. An invisible full-screen button loads TestScene on
/// any tap. Portrait autorotation is off during the splash and every orientation is re-enabled on
/// launch. A coroutine swings alpha, and Update applies it to the text color.
/// </summary>
public class SplashScreenGUI : MonoBehaviour
{
	public Texture2D tabletSplash;
	public Texture2D hdPhoneSplash;
	public Texture2D phoneSplash;
	public Vector2 textDimensions;
	public GUIStyle textSplashStyle;
	public Color textColor;
	public Font largeFont;
    public Font smallFont;

	private int textHeightOffset;
	public int textHeightOffsetTablet;
	public int textHeightOffsetHdPhone;
	public int textHeightOffsetPhone;

	private float alpha;
	private bool alpharising;
	/// <summary>
	/// At 0.5 per second, one swing between 0.05 and 0.95 takes about 1.8 seconds.
	/// </summary>
	private float fadeSpeed =0.5f;

	private Texture2D visibleTexture;

	void Start ()
	{
		SetSplashTexture();       
		StartCoroutine(textAlphaCoroutine());

		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown= false;
	}

	void Update ()
	{
		textSplashStyle.normal.textColor = GetAlpha(textColor);
	}
	
	IEnumerator textAlphaCoroutine ()
	{
		alpha = 1;
		alpharising = false;
		
		while (true) {
			if (!alpharising) {
				
				// Alpha bounces between about 0.05 and 0.95, stepping once per frame.
				while (alpha >= 0.05f) {
					alpha -= Time.deltaTime * fadeSpeed;
					yield return null;
				}
				alpharising = true;
			} else {
				
				while (alpha <= 0.95f) {
					alpha += Time.deltaTime * fadeSpeed;
					yield return null;
				}
				alpharising = false;
			}
		}
	}

	//screen size, font size and texture size
	void SetSplashTexture ()
    {
		if (isTablet()) {
			visibleTexture = tabletSplash;
			textHeightOffset = textHeightOffsetTablet;	
			textSplashStyle.font = largeFont;
		} 
		else if (Screen.width>700 || Screen.height>700) {
			visibleTexture = hdPhoneSplash;
			textHeightOffset = textHeightOffsetHdPhone;
			textSplashStyle.font = largeFont;
		} 
		else {
			visibleTexture = phoneSplash;			
			textHeightOffset = textHeightOffsetPhone;
			textSplashStyle.font = smallFont;
		}
           
	}

	public bool isTablet ()
    {
		
		// Screen.dpi can be 0 on some devices, which makes these values infinite or NaN; such a
		// device is not taken for a tablet.
		float width = Screen.width / Screen.dpi;
		float height = Screen.height / Screen.dpi;
		// Diagonal in inches; e.g. 1280x800 at 160 dpi is 8 by 5 inches, about 9.4, so it counts
		// as a tablet.
		double diagonal = Mathf.Sqrt (Mathf.Pow (width, 2) + Mathf.Pow (height, 2));
		
		return Screen.dpi > 0 && diagonal >= 6;
	}

	void OnGUI ()
	{
		GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), visibleTexture);
		// Centered horizontally, with its top at the offset chosen for the device.
		GUI.Label(new Rect((Screen.width-textDimensions.x)/2,textHeightOffset, textDimensions.x,textDimensions.y),Localization.Text("splash-screen-start-text"),textSplashStyle);

		//used as a button overlay so you can tap anywhere
		if (GUI.Button(new Rect (0, 0, Screen.width, Screen.height), string.Empty, new GUIStyle()))
		{
			LaunchGame ();
		}
	}

	void LaunchGame ()
	{
        // Undoes the portrait lock set in Start before the game scene loads.
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortrait = true;
        Screen.autorotateToPortraitUpsideDown = true;

		Application.LoadLevel("TestScene");
	}

	Color GetAlpha (Color color)
	{
		return new Color (color.r, color.g, color.b, color.a * alpha);
	}
}
