/*
 * Shows a fading window in which the player swipes through team logos to choose a starting team,
 * then hands a home-side JerseyPurchase for that team to the confirmation screen. images and
 * teamNames are read by the same index: each page shows teamNames[i]'s localized name over
 * images[i], and one dot per image marks the page in _index. Update lays out the centred rects,
 * runs the fade and starts drags. FixedUpdate lerps the scroll position toward a target that
 * follows the mouse while dragging, and EndDrag snaps that target to a whole page and sets _index.
 * Show returns to the first team every time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SelectSwipeStartingTeam : MonoBehaviour
{
    #region NON-STATIC

    #region Members
    public string localizationKey;
    /// <summary>
    /// One page per entry. teamNames needs at least as many entries, because both lists are read
    /// with the same index.
    /// </summary>
    public List<Texture2D> images;
    public List<TeamJersey> teamNames; 
    public WindowButton buttonPrefab;
    public Texture2D whitePixel;
    public Texture2D dot;
    public Texture2D dotSelected;
    public Texture2D redDotSelected;
    public Color backgroundColor;
    public Font font;
    public Color textColor;
    /// <summary>
    /// Designed size. Update overwrites it every frame with a screen-clamped copy and keeps the
    /// original in _size.
    /// </summary>
    public Vector2 size;
    public RectOffset scrollMargin;
    public RectOffset padding;
    public float dotAreaHeight;
    public float dotSize;
    public float dotSpace;
    /// <summary>
    /// Current opacity for the background, the text and both buttons, moved toward 0 or 1 by
    /// fadeSpeed per second.
    /// </summary>
    public float alpha;
    public float fadeSpeed;
    public GUISkin skin;
    /// <summary>
    /// Fraction of the remaining gap to the target covered on each FixedUpdate. For example, 0.25
    /// turns a 200-pixel gap into 150.
    /// </summary>
    public float dragLerp;
    /// <summary>
    /// Horizontal pixels moved in the last dragging frame beyond which releasing counts as a swipe.
    /// </summary>
    public float swipeTolerance;

    private WindowButton _acceptButton;
    private WindowButton _header;

    private GUIStyle _textStyle;
    private GUIStyle _logoStyle;

    private Rect _backgroundRect;
    private Rect _contextRect;
    private Rect _dragRect;

    private Vector2 _scrollPosition;
    /// <summary>
    /// Vertical scrollbar width plus its skin margins, excluded from the drag rect so that
    /// scrollbar presses do not start a drag.
    /// </summary>
    private float _scroolWidth;

    private bool _dragging = false;
    private Vector2 _dragStartPosition;
    private Vector2 _dragStartScroll;
    private Vector2 _targetScrollPosition;

    private Vector2 _size;

    private Vector3 _lastPosition;
    /// <summary>
    /// Mouse movement in the latest dragging frame, read by EndDrag.
    /// </summary>
    private Vector3 _deltaDrag;
    private Rect _dotArea;
    /// <summary>
    /// Current page, used to index both images and teamNames.
    /// </summary>
    private int _index = 0;

    private State _state;
    private enum State
    {
        Hiding,
        Showing
    }

    #endregion

    #region Methods
    #region Public

    void Start()
    {
        _header = Instantiate(buttonPrefab) as WindowButton;
        _header.name = Localization.Text(string.Format(localizationKey));
        _header.clickable = false;
        _header.transform.parent = transform;

        _acceptButton = Instantiate(buttonPrefab) as WindowButton;
        // The label is set once here, because it does not depend on the selected page.
        _acceptButton.name = Localization.Text("button-select");
        _acceptButton.clickable = true;
        _acceptButton.Clicked += new WindowButton.ClickEventHandler(Accept);
        _acceptButton.transform.parent = transform;

        _textStyle = new GUIStyle();
        _textStyle.alignment = TextAnchor.UpperCenter;
        _textStyle.padding = padding;
        _textStyle.font = font;
        _textStyle.normal.textColor = textColor;
        _textStyle.wordWrap = true;

        _logoStyle = new GUIStyle();
        _logoStyle.alignment = TextAnchor.MiddleCenter;

        _scrollPosition = Vector2.zero;

        _scroolWidth = skin.verticalScrollbar.fixedWidth +
            skin.verticalScrollbar.margin.left + skin.verticalScrollbar.margin.right;

        _size = size;

        // Begins in the hiding state, so the window fades out and disables itself until Show is
        // called.
        Hide();
    }

    void Update()
    {
        float extraRowHeight = 0;
        // Clamps the design size to the screen. For example, 600 wide on a 480-wide screen becomes
        // 480.
        size.x = Mathf.Min(Screen.width, _size.x);
        size.y = Mathf.Min(Screen.height, _size.y);
        size.y += extraRowHeight;

        _header.size.x = size.x;
        _header.position = new Vector2((Screen.width - size.x) / 2.0f, (Screen.height - size.y) / 2.0f);
        // Background fills the space between the header at the top and the accept button at the
        // bottom of the centred window.
        _backgroundRect = new Rect((Screen.width - size.x) / 2.0f,
                                    (Screen.height - size.y) / 2.0f + _header.size.y,
                                    size.x, size.y - _header.size.y - _acceptButton.size.y - extraRowHeight);

        _acceptButton.size.x = size.x;
        _acceptButton.position = new Vector2((Screen.width - size.x) / 2.0f,
                                                (Screen.height + size.y) / 2.0f - _acceptButton.size.y);

        // Inset by scrollMargin and shortened by dotAreaHeight, which becomes the dot row below.
        _contextRect = new Rect(_backgroundRect.x + scrollMargin.left,
                                _backgroundRect.y + scrollMargin.top,
                                _backgroundRect.width - scrollMargin.left - scrollMargin.right,
                                _backgroundRect.height - scrollMargin.top - scrollMargin.bottom - dotAreaHeight);

        _dragRect = new Rect(_contextRect.x, _contextRect.y, _contextRect.width - _scroolWidth, _contextRect.height);

        _dotArea = new Rect(_contextRect.x,
                            _contextRect.y + _contextRect.height,
                            _contextRect.width,
                            dotAreaHeight);

        _header.alpha = alpha;
        _acceptButton.alpha = alpha;

        // Fade new element in
        switch (_state)
        {
            // Fades in by deltaTime times fadeSpeed. A press starts a drag only inside the drag
            // rect, after flipping mouse y from bottom-origin to GUI top-origin.
            case State.Showing:
                if (alpha >= 1.0f)
                    alpha = 1.0f;
                else
                    alpha += Time.deltaTime * fadeSpeed;

                // Start drag
                if (Input.GetMouseButtonDown(0))
                    if (_dragRect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
                        BeginDrag();
                break;
            case State.Hiding:
                // Fade old element out
                if (alpha <= 0.0f)
                {
                    // Fully faded out, so the buttons and this component are disabled, which stops
                    // Update, FixedUpdate and OnGUI until Show.
                    alpha = 0.0f;
                    _header.enabled = false;
                    _acceptButton.enabled = false;
                    enabled = false;
                }
                else
                    alpha -= Time.deltaTime * fadeSpeed;
                break;
        }

        // Stop drag
        if (Input.GetMouseButtonUp(0))
            EndDrag();

        // Keeps the last per-frame delta so EndDrag can see how fast the release was.
        if (_dragging)
        {
            _deltaDrag = Input.mousePosition - _lastPosition;
            _lastPosition = Input.mousePosition;
        }

    }

    void OnGUI()
    {
        GUI.skin = skin;

        GUI.color = GetAlpha(backgroundColor);
        GUI.DrawTexture(_backgroundRect, whitePixel);
        GUI.color = GetAlpha(Color.white);

        GUILayout.BeginArea(_contextRect);

        _scrollPosition = GUILayout.BeginScrollView(_scrollPosition);
        GUILayout.BeginHorizontal();
        // Each page is the full context width, so page n starts at scroll x equal to n times that
        // width, which EndDrag relies on.
        for (int i = 0; i < images.Count; i++)
        {
            GUILayout.BeginVertical(GUILayout.Width(_contextRect.width));

            GUILayout.Label(Localization.Text(string.Format("team-name-{0}", teamNames[i].ToString().ToLower())), _textStyle);

            // Logo width leaves room for the skin's box margins. For example, 300 wide with
            // 4-pixel margins gives 292.
            float imageWidth = _contextRect.width - skin.box.margin.left - skin.box.margin.right;

            GUILayout.Label(images[i], _logoStyle,
                            GUILayout.Width(imageWidth),
                            GUILayout.Height(images[i].height));
            GUILayout.EndVertical();
        }
        GUILayout.EndHorizontal();
        GUILayout.EndScrollView();

        GUILayout.EndArea();

        GUILayout.BeginArea(_dotArea);
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();

        // One dot per image, with the dot at _index drawn as dotSelected and the row centred by
        // flexible spaces.
        for (int i = 0; i < images.Count; i++)
        {
            if (i > 0)
                GUILayout.Space(dotSpace);
            
            GUI.DrawTexture(GUILayoutUtility.GetRect(dotSize, dotSize,
                                                        GUILayout.ExpandWidth(false),
                                                        GUILayout.ExpandHeight(false)),
                                                        i == _index ? dotSelected : dot);
        }

        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
        GUI.color = Color.white;
    }

    #endregion

    #region Private

    /// <summary>
    /// Multiplies the colour's alpha by the window alpha. For example, 0.8 at 0.5 gives 0.4.
    /// </summary>
    Color GetAlpha(Color color)
    {
        return new Color(color.r, color.g, color.b, alpha * color.a);
    }

    #endregion

    #region Public

    public void Show()
    {
        // Starts on the first team each time, scrolled back to its page.
        _index = 0;
        _scrollPosition = _targetScrollPosition = Vector2.zero;
        // Re-enables the buttons and the component that a finished fade-out turned off.
        enabled = true;
        _acceptButton.enabled = true;
        _header.enabled = true;

        _state = State.Showing;

    }

    public void Hide()
    {
        _state = State.Hiding;
    }

    #endregion

    #region Private

    /// <summary>
    /// Offers the team on the current page, as the home side, to the confirmation screen, then
    /// fades this window out.
    /// </summary>
    private void Accept(object sender, System.EventArgs args)
    {
        JerseyPurchase jerseyPurchase = new JerseyPurchase(teamNames[_index], TeamState.Home);
        MasterController.ShowConfirmSelectTeam(jerseyPurchase);

        Hide();
    }

    private void Back(object sender, System.EventArgs args)
    {
        Hide();
        MasterController.MainMenu();
    }

    /// <summary>
    /// Stores the press point and the starting scroll, which FixedUpdate offsets from while
    /// dragging.
    /// </summary>
    private void BeginDrag()
    {
        _dragStartPosition = Input.mousePosition;
        _lastPosition = Input.mousePosition;
        _dragStartScroll = _scrollPosition;
        _dragging = true;
    }

    private void EndDrag()
    {
        if (_dragging)
        {
            _dragging = false;
            // Truncating scroll over page width gives the page at the left edge. For example, 650
            // over 300 gives 2.
            _index = (int)(_scrollPosition.x / _contextRect.width);

            // Swipe
            if (_deltaDrag.x > swipeTolerance)
            { }
            else if (_deltaDrag.x < -swipeTolerance)
            {
                // A fast leftward flick moves to the next page, while a fast rightward flick keeps
                // the truncated page to the left.
                _index++;
            }

            // Drag
            else
            {
                // A slow release rounds to the nearer page: 2.7 widths goes to 3, 2.4 stays on 2.
                if ((_scrollPosition.x / _contextRect.width) - _index > 0.5f)
                    _index++;
            }

            // Caps the page at the last image.
            if (_index > images.Count - 1)
                _index = images.Count - 1;


            // Snaps the horizontal target to the chosen page's left edge, leaving the vertical
            // target as it was.
            _targetScrollPosition = new Vector2(_index * _contextRect.width, _targetScrollPosition.y);
        }
    }

    /// <summary>
    /// While dragging, the scroll target follows the mouse on both axes from where the press began.
    /// If the button is held without a drag, the target tracks the scroll view's own position so
    /// the lerp does not fight it; otherwise the visible scroll lerps toward the target.
    /// </summary>
    void FixedUpdate()
    {
        // Calculate target while drag
        if (_dragging)
            _targetScrollPosition = _dragStartScroll - (Vector2.up * (_dragStartPosition.y - Input.mousePosition.y)) +
                    (Vector2.right * (_dragStartPosition.x - Input.mousePosition.x));

        // Scroll visible scroll position
        if (Input.GetMouseButton(0) && !_dragging)
            _targetScrollPosition = _scrollPosition;
        else
            _scrollPosition =  Vector2.Lerp(_scrollPosition, _targetScrollPosition, dragLerp);
    }

    #endregion
    #endregion
    #endregion
}
