/*
 * Shows an info page chosen by localizationKey: a titled, centred window whose scrolling body
 * alternates localized paragraphs with scaled images, closed by an okay button that goes to the
 * main menu. Update recomputes layout and fade each frame, OnGUI draws the body, and FixedUpdate
 * smooths drag scrolling. Show and Hide only pick the fade direction.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InfoWindow : MonoBehaviour
{
	private enum State
	{
		Hiding,
		Showing
	}
	
	/// <summary>
	/// Every key used here is built from this: window-{key}-title, window-{key}-text-0, and one
	/// window-{key}-text-N after each image.
	/// </summary>
	public string localizationKey;
	/// <summary>
	/// Image i is followed by text key i + 1, so N images need N + 1 text entries.
	/// </summary>
	public List<Texture2D> images;
	public WindowButton buttonPrefab;
	public Texture2D whitePixel;
	public Color backgroundColor;
	public Font font;
	public Color textColor;
	public Vector2 size;
	public RectOffset scrollMargin;
	public RectOffset padding;
	public float alpha;
	public float fadeSpeed;
	public GUISkin skin;
	public float dragLerp;
	private WindowButton _acceptButton;
	private WindowButton _header;
	private GUIStyle _textStyle;
	private Rect _backgroundRect;
	private Rect _contextRect;
	private Rect _dragRect;
	private Vector2 _scrollPosition;
	private float _scroolWidth;
	private bool _dragging;
	private Vector2 _dragStartPosition;
	private Vector2 _dragStartScroll;
	private Vector2 _targetScrollPosition;
	private Vector2 _size;
	private State _state;
	
	private void Start ()
	{
		_header = Instantiate(buttonPrefab) as WindowButton;
		_header.name = Localization.Text(string.Format("window-{0}-title", localizationKey));
		_header.clickable = false;
		_header.transform.parent = transform;
		
		_acceptButton = Instantiate(buttonPrefab) as WindowButton;
		_acceptButton.name = Localization.Text("button-okay");
		_acceptButton.clickable = true;
		_acceptButton.Clicked += Accept;
		_acceptButton.transform.parent = transform;
		
		_textStyle = new GUIStyle();
		_textStyle.alignment = TextAnchor.MiddleLeft;
		_textStyle.padding = padding;
		_textStyle.font = font;
		_textStyle.normal.textColor = textColor;
		_textStyle.wordWrap = true;
		
		_scrollPosition = Vector2.zero;
		
		_scroolWidth = skin.verticalScrollbar.fixedWidth + skin.verticalScrollbar.margin.left + skin.verticalScrollbar.margin.right;
		_size = size;
		
		Hide();
	}
	
	private void Update ()
	{
		size.x = Mathf.Min(Screen.width, _size.x);
		size.y = Mathf.Min(Screen.height, _size.y);
		
		_header.size.x = size.x;
		_header.position = new Vector2((Screen.width - size.x) / 2f, (Screen.height - size.y) / 2f);
		
		_backgroundRect = new Rect((Screen.width - size.x) / 2f, (Screen.height - size.y) / 2f + _header.size.y, size.x, size.y - _header.size.y - _acceptButton.size.y);
		
		_acceptButton.size.x = size.x;
		_acceptButton.position = new Vector2((Screen.width - size.x) / 2f, (Screen.height + size.y) / 2f - _acceptButton.size.y);
		
		_contextRect = new Rect(_backgroundRect.x + scrollMargin.left, _backgroundRect.y + scrollMargin.top, _backgroundRect.width - scrollMargin.left - scrollMargin.right, _backgroundRect.height - scrollMargin.top - scrollMargin.bottom);
		
		// Drag area is the content area minus the scrollbar strip on its right.
		_dragRect = new Rect(_contextRect.x, _contextRect.y, _contextRect.width - _scroolWidth, _contextRect.height);
		
		_header.alpha = alpha;
		_acceptButton.alpha = alpha;
		
		switch (_state)
		{
			case State.Showing:
				// Fade-in: with fadeSpeed 2, alpha climbs from 0 to 1 in about half a second, then
				// stays clamped at 1.
				if (alpha >= 1f)
				{
					alpha = 1f;
				}
				else
				{
					alpha += Time.deltaTime * fadeSpeed;
				}
				
				if (Input.GetMouseButtonDown(0))
				{
					if (_dragRect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
					{
						BeginDrag();
					}
				}
			break;
			
			case State.Hiding:
				if (alpha <= 0)
				{
					alpha = 0f;
					_header.enabled = false;
					_acceptButton.enabled = false;
					// Disabling the component stops its Update, OnGUI and FixedUpdate calls until
					// Show sets enabled again.
					enabled = false;
				}
				else
				{
					alpha -= Time.deltaTime * fadeSpeed;
				}
			break;
		}
		
		// Handled outside the switch so a drag still ends after Hide is called mid-drag.
		if (Input.GetMouseButtonUp(0))
		{
			EndDrag();
		}
	}
	
	private void OnGUI ()
	{
		GUI.skin = skin;
		
		GUI.color = GetAlpha(backgroundColor);
		GUI.DrawTexture(_backgroundRect, whitePixel);
		
		GUI.color = GetAlpha(Color.white);
		GUILayout.BeginArea(_contextRect);
		_scrollPosition = GUILayout.BeginScrollView(_scrollPosition);
		
		// Box width fills the scroll view minus the scrollbar strip and the skin's box margins.
		float width = _contextRect.width - _scroolWidth - skin.box.margin.left - skin.box.margin.right;
		GUILayout.Label(Localization.Text(string.Format("window-{0}-text-0", localizationKey)), _textStyle);
		for (int i = 0; i < images.Count; i++)
		{
			// Height keeps the aspect ratio: a 400x200 image at width 300 becomes 300x150.
			GUILayout.Box(images[i], GUILayout.Width(width), GUILayout.Height(images[i].height * width / images[i].width));
			GUILayout.Label(Localization.Text(string.Format("window-{0}-text-{1}", localizationKey, i + 1)), _textStyle);
		}
		
		GUILayout.EndScrollView();
		GUILayout.EndArea();
		
		// GUI.color is global state; resetting it keeps later GUI drawing untinted.
		GUI.color = Color.white;
	}
	
	private Color GetAlpha (Color color)
	{
		return new Color(color.r, color.g, color.b, alpha * color.a);
	}
	
	/// <summary>
	/// Uses the buttons made in Start, so it must not run before Start.
	/// </summary>
	public void Show ()
	{
		enabled = true;
		_acceptButton.enabled = true;
		_header.enabled = true;
		_state = State.Showing;
	}
	
	public void Hide ()
	{
		_state = State.Hiding;
	}
	
	private void Accept (object sender, EventArgs args)
	{
		Hide();
		MasterController.MainMenu();
	}
	
	private void BeginDrag ()
	{
		_dragStartPosition = Input.mousePosition;
		_dragStartScroll = _scrollPosition;
		_dragging = true;
	}
	
	private void EndDrag ()
	{
		if (_dragging)
		{
			_dragging = false;
		}
	}
	
	private void FixedUpdate ()
	{
		if (_dragging)
		{
			// Mouse y grows upward, so moving the pointer 40 pixels up from the press raises the
			// target scroll by 40.
			_targetScrollPosition = _dragStartScroll - Vector2.up * (_dragStartPosition.y - Input.mousePosition.y);
		}
		
		// A press outside the drag area keeps the target equal to the current scroll, so the view
		// stays put instead of sliding back.
		if (Input.GetMouseButton(0) && !_dragging)
		{
			_targetScrollPosition = _scrollPosition;
		}
		else
		{
			// Each fixed step closes dragLerp of the gap; a value of 1 jumps straight to the
			// target.
			_scrollPosition = Vector2.Lerp(_scrollPosition, _targetScrollPosition, dragLerp);
		}
	}
}
