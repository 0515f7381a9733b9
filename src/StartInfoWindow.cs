/*
 * Shows a fading info window whose title and scrollable body text come from localizationKey, and
 * moves on to team selection when its button is pressed. Update lays out the centred rects every
 * frame and runs the fade in or out. A press inside the text area starts a vertical drag, during
 * which FixedUpdate moves the scroll target with the mouse and lerps the visible scroll toward it.
 * Releasing the mouse ends the drag, and the scroll settles wherever the lerp takes it.
 */
using System;
using UnityEngine;

public class StartInfoWindow : MonoBehaviour
{
    #region NON-STATIC

    #region Members
    public string localizationKey;
    public WindowButton buttonPrefab;
    public Texture2D whitePixel;
    public Color backgroundColor;
    public Font font;
    public Color textColor;
    /// <summary>
    /// Designed size, clamped to the screen every frame by Update, with the original kept in _size.
    /// </summary>
    public Vector2 size;
    public RectOffset scrollMargin;
    public RectOffset padding;
    public float alpha;
    public float fadeSpeed;
    public GUISkin skin;
    /// <summary>
    /// Fraction of the gap to the target scroll closed on each FixedUpdate.
    /// </summary>
    public float dragLerp;

    private WindowButton _acceptButton;
    private WindowButton _header;

    private GUIStyle _textStyle;

    private Rect _backgroundRect;
    private Rect _contextRect;
    private Rect _dragRect;

    private Vector2 _scrollPosition;
    /// <summary>
    /// Scrollbar width plus margins, left out of the drag rect so that scrollbar presses do not
    /// start a drag.
    /// </summary>
    private float _scroolWidth;

    private bool _dragging = false;
    private Vector2 _dragStartPosition;
    private Vector2 _dragStartScroll;
    private Vector2 _targetScrollPosition;

    private Vector2 _size;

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
        // Title and body share localizationKey. For example, the key intro reads
        // window-intro-title here and window-intro-text in OnGUI.
        _header.name = Localization.Text(string.Format("window-{0}-title", localizationKey));
        _header.clickable = false;
        _header.transform.parent = transform;

        _acceptButton = Instantiate(buttonPrefab) as WindowButton;
        _acceptButton.name = Localization.Text("button-okay");
        _acceptButton.clickable = true;
        _acceptButton.Clicked += new WindowButton.ClickEventHandler(Accept);
        _acceptButton.transform.parent = transform;

        _textStyle = new GUIStyle();
        // Body text is left-aligned and wraps to the width of the scroll area.
        _textStyle.alignment = TextAnchor.MiddleLeft;
        _textStyle.padding = padding;
        _textStyle.font = font;
        _textStyle.normal.textColor = textColor;
        _textStyle.wordWrap = true;

        _scrollPosition = Vector2.zero;

        _scroolWidth = skin.verticalScrollbar.fixedWidth +
            skin.verticalScrollbar.margin.left + skin.verticalScrollbar.margin.right;

        _size = size;

        // Begins hiding, so the window fades out and disables itself until Show is called.
        Hide();
    }

    void Update()
    {
        size.x = Mathf.Min(Screen.width, _size.x);
        size.y = Mathf.Min(Screen.height, _size.y);

        _header.size.x = size.x;
        _header.position = new Vector2((Screen.width - size.x) / 2.0f, (Screen.height - size.y) / 2.0f);
        // Background spans from below the header to above the accept button, centred on the
        // screen.
        _backgroundRect = new Rect((Screen.width - size.x) / 2.0f,
                                    (Screen.height - size.y) / 2.0f + _header.size.y,
                                    size.x, size.y - _header.size.y - _acceptButton.size.y);

        _acceptButton.size.x = size.x;
        _acceptButton.position = new Vector2((Screen.width - size.x) / 2.0f,
                                                (Screen.height + size.y) / 2.0f - _acceptButton.size.y);

        // Unlike the paged windows, no dot row is reserved, so the text fills the whole inset
        // background.
        _contextRect = new Rect(_backgroundRect.x + scrollMargin.left,
                                _backgroundRect.y + scrollMargin.top,
                                _backgroundRect.width - scrollMargin.left - scrollMargin.right,
                                _backgroundRect.height - scrollMargin.top - scrollMargin.bottom);

        _dragRect = new Rect(_contextRect.x, _contextRect.y, _contextRect.width - _scroolWidth, _contextRect.height);

        _header.alpha = alpha;
        _acceptButton.alpha = alpha;

        // Fade new element in
        switch (_state)
        {
            // Fades in by deltaTime times fadeSpeed, and starts a drag on a press inside the drag
            // rect after flipping mouse y to GUI coordinates.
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
                    // Fully transparent, so the buttons and this component are turned off until
                    // Show re-enables them.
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
    }

    void OnGUI()
    {
        GUI.skin = skin;

        GUI.color = GetAlpha(backgroundColor);
        GUI.DrawTexture(_backgroundRect, whitePixel);
        GUI.color = GetAlpha(Color.white);

        GUILayout.BeginArea(_contextRect);

        // The scroll view shows a vertical scrollbar when the wrapped text is taller than the
        // area. The drag rect excludes that scrollbar's width.
        _scrollPosition = GUILayout.BeginScrollView(_scrollPosition);

        GUILayout.Label(Localization.Text(string.Format("window-{0}-text", localizationKey)), _textStyle);

        GUILayout.EndScrollView();
        GUILayout.EndArea();
        GUI.color = Color.white;
    }

    #endregion

    #region Private

    Color GetAlpha(Color color)
    {
        return new Color(color.r, color.g, color.b, alpha * color.a);
    }

    #endregion

    #region Public

    public void Show()
    {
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
    /// Fades this window out and opens the start team selection.
    /// </summary>
    private void Accept(object sender, System.EventArgs args)
    {
        Hide();
        MasterController.ShowStartSelectTeam();
        
    }

    /// <summary>
    /// Records the press point and current scroll, which FixedUpdate uses as the drag origin.
    /// </summary>
    private void BeginDrag()
    {
        _dragStartPosition = Input.mousePosition;
        _dragStartScroll = _scrollPosition;
        _dragging = true;
    }

    /// <summary>
    /// Only clears the flag. There is no paging, so the scroll keeps lerping toward the last
    /// dragged target.
    /// </summary>
    private void EndDrag()
    {
        if (_dragging)
            _dragging = false;
    }

    /// <summary>
    /// Vertical only: moving the mouse up 40 pixels from the press moves the target 40 pixels
    /// further down the text. If the button is held outside a drag, the target follows the scroll
    /// view's own position; otherwise the visible scroll lerps toward the target.
    /// </summary>
    void FixedUpdate()
    {
        // Calculate target while drag
        if (_dragging)
            _targetScrollPosition = _dragStartScroll - (Vector2.up * (_dragStartPosition.y - Input.mousePosition.y));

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
