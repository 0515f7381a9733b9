/*
 * Shows a fading, centered IMGUI window with a header, localized purchase text that scrolls
 * vertically and two half-width buttons. Update clamps the size to the screen, lays out the rects
 * and buttons and advances the fade, and OnGUI draws from those rects. The purchase button hides
 * the window and starts a purchase through MasterController with the Android identifier. The other
 * button hides it and returns to the main menu. Dragging inside the text area scrolls it
 * vertically, eased in FixedUpdate.
 */
using UnityEngine;
using System;

public class PurchaseWindow : MonoBehaviour {
    enum State {
        Hiding, Showing
    }

	public WindowButton buttonPrefab;
	public Texture2D whitePixel;
	public Color backgroundColor;
    public Color purchaseColor;

	public Font font;
	public Color textColor;
	public Vector2 size;

	public RectOffset scrollMargin;
	public RectOffset padding;

	public float alpha;
	public float fadeSpeed;

	public GUISkin skin;

	public float dragLerp;

	private WindowButton _purchaseButton;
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
    private string _productIdentifierIOS = "YOUR_IOS_PRODUCT_ID";
    private string _productIdentifierAndroid = "YOUR_ANDROID_PRODUCT_ID";

    public string productIdentifierIOS { get { return _productIdentifierIOS;} }
    public string productIdentifierAndroid { get { return _productIdentifierAndroid; } }

    private State _state;
	
	/// <summary>
	/// Builds the header and buttons from the prefab, then calls Hide so the window fades out and
	/// disables itself until Show.
	/// </summary>
	void Start () {
		_header = Instantiate(buttonPrefab) as WindowButton;
		_header.name = Localization.Text("window-purchase-title");
		_header.clickable = false;
		_header.transform.parent = transform;
		
		_purchaseButton = Instantiate(buttonPrefab) as WindowButton;
		_purchaseButton.name = Localization.Text("button-purchase");
		_purchaseButton.clickable = true;
		_purchaseButton.Clicked += Purchase;
		_purchaseButton.transform.parent = transform;
        _purchaseButton.defaultColor = purchaseColor;
		
		_acceptButton = Instantiate(buttonPrefab) as WindowButton;
		_acceptButton.name = Localization.Text("button-no-thanks");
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
		// Scrollbar width, left out of the drag area so a press on the scrollbar does not start a
		// drag.
		_scroolWidth = skin.verticalScrollbar.fixedWidth + skin.verticalScrollbar.margin.left + skin.verticalScrollbar.margin.right;

		_size = size;

		Hide();
	}
	
	void Update () {
		// _size holds the inspector size as a maximum: 800 wide on a 600-wide screen gives 600.
		size.x = Mathf.Min(Screen.width, _size.x);
		size.y = Mathf.Min(Screen.height, _size.y);

		_header.size.x = size.x;
		_header.position = new Vector2((Screen.width - size.x)/2, (Screen.height - size.y)/2);
		
		// Only one button row is reserved at the bottom, because both buttons share it.
		_backgroundRect = new Rect((Screen.width - size.x)/2, (Screen.height - size.y)/2+_header.size.y, size.x, size.y-_header.size.y - _acceptButton.size.y);

		_purchaseButton.size.x = size.x/2;
		// Purchase takes the left half and accept the right half, which starts at the screen
		// center. Both are placed using the accept button's height.
		_purchaseButton.position = new Vector2((Screen.width - size.x)/2, (Screen.height+size.y)/2-_acceptButton.size.y);

		_acceptButton.size.x = size.x/2;
		_acceptButton.position = new Vector2((Screen.width)/2, (Screen.height+size.y)/2-_acceptButton.size.y);

		_contextRect = new Rect(_backgroundRect.x+scrollMargin.left,_backgroundRect.y+scrollMargin.top,  _backgroundRect.width-scrollMargin.left-scrollMargin.right,  _backgroundRect.height-scrollMargin.top-scrollMargin.bottom);
		_dragRect = new Rect(_contextRect.x,_contextRect.y,  _contextRect.width-_scroolWidth,  _contextRect.height);

		_header.alpha = alpha;
		_acceptButton.alpha = alpha;
        _purchaseButton.alpha = alpha;

        switch (_state) {
		case State.Showing:
			if (alpha >= 1)
				alpha = 1;
			else
				alpha += Time.deltaTime * fadeSpeed;
			
			if (Input.GetMouseButtonDown(0)) {
				// Flips y because Input.mousePosition counts from the bottom left and GUI rects
				// count from the top left.
				if (_dragRect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
					BeginDrag();
			}
			break;
		case State.Hiding:
			// Once alpha reaches zero, disabling the component stops Update, FixedUpdate and OnGUI
			// until Show.
			if (alpha <= 0) {
				alpha = 0;
				_header.enabled = false;
                _purchaseButton.enabled = false;
                _acceptButton.enabled = false;
				enabled = false;
			}
			else
				alpha -= Time.deltaTime * fadeSpeed;
			break;
		}
		
		// A release in either state ends the drag.
		if (Input.GetMouseButtonUp(0))
			EndDrag();
	}
	
	void OnGUI () {
		GUI.skin = skin;
		
		GUI.color = GetAlpha(backgroundColor);
		GUI.DrawTexture(_backgroundRect, whitePixel);
		GUI.color = GetAlpha(Color.white);
		
		GUILayout.BeginArea(_contextRect);
		_scrollPosition = GUILayout.BeginScrollView(_scrollPosition);
		GUILayout.Label(Localization.Text("window-purchase-text"), _textStyle);

		GUILayout.EndScrollView();
		GUILayout.EndArea();
		
		GUI.color = Color.white;
	}
	
	/// <summary>
	/// Window alpha times the color's own alpha.
	/// </summary>
	private Color GetAlpha(Color color) {
		return new Color(color.r, color.g, color.b, alpha * color.a);
	}
	
	/// <summary>
	/// Needs Start to have created the buttons first.
	/// </summary>
	public void Show() {
		enabled = true;
        _purchaseButton.enabled = true;
        _acceptButton.enabled = true;
		_header.enabled = true;
		_state = State.Showing;
	}
	public void Hide() {
		_state = State.Hiding;
	}

	private void Accept(object sender, EventArgs args) {
		Hide();

		MasterController.MainMenu();
	}

    /// <summary>
    /// Hides the window before passing the product identifier to MasterController.
    /// </summary>
    private void Purchase(object sender, EventArgs args) {
		Hide();
        MasterController.Purchase(productIdentifierAndroid);

    }

    private void BeginDrag () {
		_dragStartPosition = Input.mousePosition;
		_dragStartScroll = _scrollPosition;
		_dragging = true;
	}
	private void EndDrag () {
		if (_dragging)
			_dragging = false;
	}
	
	void FixedUpdate () {
		if (_dragging) {
			// Scrolls vertically only: moving the pointer up 50 px in Input space raises target y
			// by 50.
			_targetScrollPosition = _dragStartScroll - Vector2.up * (_dragStartPosition.y - Input.mousePosition.y);
		}
		
		// A press that did not start a drag pins the target to the current scroll. Otherwise the
		// scroll closes dragLerp of the gap each fixed step.
		if (Input.GetMouseButton(0) && !_dragging) {
			_targetScrollPosition = _scrollPosition;
		}
		else
			_scrollPosition = Vector2.Lerp(_scrollPosition, _targetScrollPosition, dragLerp);
	}
}
