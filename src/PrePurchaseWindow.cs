/*
 * Asks for confirmation before a purchase in a centred window with a header and scrolling text.
 * Its footer splits into a purchase-coloured okay button on the left and a back button on the
 * right. Okay calls MasterController.ShowPurchase, back calls MasterController.MainMenu, and both
 * start the fade-out. Update lays out and fades, OnGUI draws, FixedUpdate eases drag scrolling.
 */
using UnityEngine;
using System;

public class PrePurchaseWindow : MonoBehaviour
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
	public Color purchaseColor;
	public Vector2 size;
	public RectOffset scrollMargin;
	public RectOffset padding;
	public float alpha;
	public float fadeSpeed;
	public GUISkin skin;
	public float dragLerp;
	private WindowButton _acceptButton;
	private WindowButton _backButton;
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
	/// Requested size kept from the inspector; size is rewritten each frame as this value clamped
	/// to the screen.
	/// </summary>
	private Vector2 _size;
	private State _state;

	private void Start ()
	{
		_header = Instantiate(buttonPrefab) as WindowButton;
		_header.name = Localization.Text("window-prepurchase-title");
		_header.clickable = false;
		_header.transform.parent = transform;

		_acceptButton = Instantiate(buttonPrefab) as WindowButton;
		_acceptButton.name = Localization.Text("button-okay");
		_acceptButton.clickable = true;
		_acceptButton.Clicked += Accept;
		_acceptButton.transform.parent = transform;
		// Only the okay button gets purchaseColor; back keeps whatever defaultColor the prefab
		// has.
		_acceptButton.defaultColor = purchaseColor;

		_backButton = Instantiate(buttonPrefab) as WindowButton;
		_backButton.name = Localization.Text("button-back");
		_backButton.clickable = true;
		_backButton.Clicked += Back;
		_backButton.transform.parent = transform;

		_textStyle = new GUIStyle();
		_textStyle.alignment = TextAnchor.MiddleLeft;
		_textStyle.padding = padding;
		_textStyle.font = font;
		_textStyle.normal.textColor = textColor;
		_textStyle.wordWrap = true;

		_scrollPosition = Vector2.zero;

		_scroolWidth = skin.verticalScrollbar.fixedWidth + skin.verticalScrollbar.margin.left + skin.verticalScrollbar.margin.right;
		_size = size;

		// Begins in the hiding state, so the window fades out and disables itself until Show.
		Hide();
	}

	private void Update ()
	{
		size.x = Mathf.Min(Screen.width, _size.x);
		size.y = Mathf.Min(Screen.height, _size.y);
		
		_header.size.x = size.x;
		_header.position = new Vector2((Screen.width - size.x) / 2f, (Screen.height - size.y) / 2f);
		
		// Background height reserves one footer row, measured by the accept button, since both
		// buttons sit side by side in it.
		_backgroundRect = new Rect((Screen.width - size.x) / 2f, (Screen.height - size.y) / 2f + _header.size.y, size.x, size.y - _header.size.y - _acceptButton.size.y);
		
		// Footer split in half: for an 800-wide window on a 1024 screen, okay spans x 112 to 512
		// and back spans 512 to 912, both on the accept button's row.
		_backButton.size.x = size.x / 2f;
		_backButton.position = new Vector2(Screen.width / 2, (Screen.height + size.y) / 2f - _acceptButton.size.y);
		
		_acceptButton.size.x = size.x / 2f;
		_acceptButton.position = new Vector2((Screen.width - size.x) / 2f, (Screen.height + size.y) / 2f - _acceptButton.size.y);
		
		_contextRect = new Rect(_backgroundRect.x + scrollMargin.left, _backgroundRect.y + scrollMargin.top, _backgroundRect.width - scrollMargin.left - scrollMargin.right, _backgroundRect.height - scrollMargin.top - scrollMargin.bottom);
		
		_dragRect = new Rect(_contextRect.x, _contextRect.y, _contextRect.width - _scroolWidth, _contextRect.height);
		
		_header.alpha = alpha;
		_acceptButton.alpha = alpha;
		_backButton.alpha = alpha;
		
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
					// Flip mouse y from bottom-up to GUI top-down before testing the drag area.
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
					_backButton.enabled = false;
					// Once faded out, all three buttons and this component are disabled; this
					// component's own Update, OnGUI and FixedUpdate then stop until Show.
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
		
		GUILayout.Label(Localization.Text("window-prepurchase-text"), _textStyle);
		
		GUILayout.EndScrollView();
		GUILayout.EndArea();
		
		// Restore the global GUI colour so other GUI code draws untinted.
		GUI.color = Color.white;
	}

	private Color GetAlpha (Color color)
	{
		return new Color(color.r, color.g, color.b, alpha * color.a);
	}

	public void Show ()
	{
		// Needs Start to have created the three buttons.
		enabled = true;
		_backButton.enabled = true;
		_acceptButton.enabled = true;
		_header.enabled = true;
		_state = State.Showing;
	}

	public void Hide ()
	{
		_state = State.Hiding;
	}

	private void Back (object sender, EventArgs args)
	{
		Hide();
		MasterController.MainMenu();
	}

	/// <summary>
	/// Requests the purchase screen first, then fades this window out.
	/// </summary>
	private void Accept (object sender, EventArgs args)
	{
		MasterController.ShowPurchase();
		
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
			// Pointer travel moves the target from the scroll at press time: a pointer going from
			// y 200 down to 150 gives start scroll minus 50.
			_targetScrollPosition = _dragStartScroll - Vector2.up * (_dragStartPosition.y - Input.mousePosition.y);
		}
		
		// A held button without a drag, e.g. on the scrollbar, leaves scrolling to GUILayout; the
		// target follows it so nothing snaps back on release.
		if (Input.GetMouseButton(0) && !_dragging)
		{
			_targetScrollPosition = _scrollPosition;
		}
		else
		{
			// Smooths toward the target by dragLerp per fixed step, and keeps doing so after
			// release until it settles.
			_scrollPosition = Vector2.Lerp(_scrollPosition, _targetScrollPosition, dragLerp);
		}
	}
}
