/*
 * Displays the foul message as a centred window: a non-clickable header, wrapped text that scrolls
 * on a tinted background, and an accept button. Update recomputes every rectangle from the screen
 * size and steps the shared alpha. OnGUI draws from those rectangles, and FixedUpdate eases the
 * scroll toward a mouse-drag target. Show and Hide only set the fade direction; a finished hide
 * disables the component and both buttons.
 */
using UnityEngine;
using System;

public class GameMessageWindow : MonoBehaviour
{
	private enum State
	{
		Hiding,
		Showing
	}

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
	/// <summary>
	/// Size captured from the inspector in Start; the public size is overwritten every frame with
	/// this value clamped to the screen.
	/// </summary>
	private Vector2 _size;
	private State _state;

	private void Start ()
	{
		_header = Instantiate(buttonPrefab) as WindowButton;
		_header.name = Localization.Text("window-foul-title");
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
		
		// Width taken by the vertical scrollbar, margins included; it is cut from the drag area so
		// pressing the scrollbar does not start a drag.
		_scroolWidth = skin.verticalScrollbar.fixedWidth + skin.verticalScrollbar.margin.left + skin.verticalScrollbar.margin.right;
		_size = size;
		
		// Starts hidden: whatever alpha the inspector set fades down to zero, then the component
		// disables itself until Show is called.
		Hide();
	}

	private void Update ()
	{
		size.x = Mathf.Min(Screen.width, _size.x);
		size.y = Mathf.Min(Screen.height, _size.y);
		
		_header.size.x = size.x;
		_header.position = new Vector2((Screen.width - size.x) / 2f, (Screen.height - size.y) / 2f);
		
		// Background fills the space between the header at the top of the window and the accept
		// button at its bottom.
		_backgroundRect = new Rect((Screen.width - size.x) / 2f, (Screen.height - size.y) / 2f + _header.size.y, size.x, size.y - _header.size.y - _acceptButton.size.y);
		
		_acceptButton.size.x = size.x;
		_acceptButton.position = new Vector2((Screen.width - size.x) / 2f, (Screen.height + size.y) / 2f - _acceptButton.size.y);
		
		_contextRect = new Rect(_backgroundRect.x + scrollMargin.left, _backgroundRect.y + scrollMargin.top, _backgroundRect.width - scrollMargin.left - scrollMargin.right, _backgroundRect.height - scrollMargin.top - scrollMargin.bottom);
		
		_dragRect = new Rect(_contextRect.x, _contextRect.y, _contextRect.width - _scroolWidth, _contextRect.height);
		
		_header.alpha = alpha;
		_acceptButton.alpha = alpha;
		
		switch (_state)
		{
			case State.Showing:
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
					// Input.mousePosition counts y from the bottom, GUI rects from the top, so y
					// is flipped before the hit test.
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
					enabled = false;
				}
				else
				{
					alpha -= Time.deltaTime * fadeSpeed;
				}
			break;
		}
		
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
		
		GUILayout.Label(Localization.Text("window-foul-text"), _textStyle);
		
		GUILayout.EndScrollView();
		GUILayout.EndArea();
		
		GUI.color = Color.white;
	}

	private Color GetAlpha (Color color)
	{
		// Window alpha scales the colour's own alpha, e.g. a background alpha of 0.8 at window
		// alpha 0.5 draws at 0.4.
		return new Color(color.r, color.g, color.b, alpha * color.a);
	}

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
		MasterController.ContinueAfterFoulWindow();
		Hide();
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
			// Mouse y grows upward, so dragging up raises the scroll offset: start scroll 50,
			// mouse from 300 to 340 gives a target of 90.
			_targetScrollPosition = _dragStartScroll - Vector2.up * (_dragStartPosition.y - Input.mousePosition.y);
		}
		
		// A press that did not start a drag, such as on the scrollbar, pins the target to the
		// current scroll so it does not slide back later.
		if (Input.GetMouseButton(0) && !_dragging)
		{
			_targetScrollPosition = _scrollPosition;
		}
		else
		{
			// Each fixed step covers dragLerp of the remaining gap, e.g. 0.2 moves 50 toward 90 to
			// 58.
			_scrollPosition = Vector2.Lerp(_scrollPosition, _targetScrollPosition, dragLerp);
		}
	}
}
