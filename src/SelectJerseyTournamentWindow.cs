/*
 * Shows a fading modal window where the player picks the home or away shirt of their tournament
 * team before the next match, with the opponent's shirt shown beside it. Show receives both teams'
 * jersey containers and starts the rotating preview pieces. Each frame, Update lays out the
 * centred rects and runs the fade. Update, FixedUpdate and EndDrag share the drag fields to turn a
 * horizontal mouse drag into a page index, and the scroll position is lerped to snap onto that
 * page. The index drives the button label, the dots, the preview material and the TeamState that
 * Accept stores before starting the next tournament match.
 */
using System;
using UnityEngine;

public class SelectJerseyTournamentWindow : MonoBehaviour
{
    #region NON-STATIC

    #region Members

    /// <summary>
    /// Key whose localized text is assigned to the header's name.
    /// </summary>
    public string localizationKey;
    public WindowButton buttonPrefab;
    public Texture2D whitePixel;
    public Texture2D dot;
    public Texture2D dotSelected;
    public Color backgroundColor;
    public Font font;
    public Color textColor;
    /// <summary>
    /// Designed window size. Update overwrites it every frame with a copy clamped to the screen,
    /// while the original is kept in _size.
    /// </summary>
    public Vector2 size;
    public RectOffset scrollMargin;
    public RectOffset padding;
    public float dotAreaHeight;
    public float dotSize;
    public float dotSpace;
    /// <summary>
    /// Current opacity shared by the background, the text and both buttons. It is stepped toward 0
    /// or 1 by fadeSpeed per second.
    /// </summary>
    public float alpha;
    public float fadeSpeed;
    public GUISkin skin;
    /// <summary>
    /// Fraction of the remaining distance the scroll position moves toward its target on each
    /// FixedUpdate. For example, 0.2 shrinks a 100-pixel gap to 80, then to 64.
    /// </summary>
    public float dragLerp;
    /// <summary>
    /// Horizontal mouse movement in pixels over the last dragging frame. Above this value, the end
    /// of a drag counts as a swipe.
    /// </summary>
    public float swipeTolerance;
    /// <summary>
    /// Texture drawn on each of the player's shirt pages. The heights of image and opponentImage
    /// set the heights of their labels.
    /// </summary>
    public RenderTexture image;
    public RenderTexture opponentImage;

    private WindowButton _acceptButton;
    private WindowButton _header;

    private GUIStyle _textStyle;
    private GUIStyle _logoStyle;

    private Rect _backgroundRect;
    private Rect _contextRect;
    private Rect _dragRect;

    private Vector2 _scrollPosition;
    /// <summary>
    /// Vertical scrollbar width plus its left and right skin margins. It is kept out of the drag
    /// rect so that pressing the scrollbar does not start a drag.
    /// </summary>
    private float _scroolWidth;

    private bool _dragging = false;
    private Vector2 _dragStartPosition;
    private Vector2 _dragStartScroll;
    private Vector2 _targetScrollPosition;

    /// <summary>
    /// Inspector size before clamping, so the full window comes back if the screen grows again.
    /// </summary>
    private Vector2 _size;

    /// <summary>
    /// Shirt pages laid out and dotted: home and away. EndDrag clamps _index to them.
    /// </summary>
    private int _maxShirts = 2;

    private Vector3 _lastPosition;
    /// <summary>
    /// Mouse movement during the latest dragging frame. EndDrag reads it to tell a swipe from a
    /// slow drag.
    /// </summary>
    private Vector3 _deltaDrag;
    private Rect _dotArea;
    /// <summary>
    /// Selected shirt page: 0 means home and any other value means away.
    /// </summary>
    private int _index = 0;
    private TeamJerseyContainer _teamJerseyContainer, _opponentTeamJerseyContainer;
    private string _opponentName;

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
        // Placeholder containers, so that OnGUI and the headline properties can read team data
        // before Show supplies the real ones.
        _teamJerseyContainer = new TeamJerseyContainer(TeamJersey.Standard);
        _opponentTeamJerseyContainer = new TeamJerseyContainer(TeamJersey.Standard);

        _header = Instantiate(buttonPrefab) as WindowButton;
        _header.clickable = false;
        _header.transform.parent = transform;
        _header.name = Localization.Text(localizationKey);

        _acceptButton = Instantiate(buttonPrefab) as WindowButton;
        _acceptButton.name = Localization.Text("button-okay");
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

        // The window starts in the hiding state, fading out and disabling itself until Show is
        // called.
        Hide();
    }

    void Update()
    {
        // Clamps to the screen. For example, a 600x500 design on a 480x800 screen becomes 480x500.
        size.x = Mathf.Min(Screen.width, _size.x);
        size.y = Mathf.Min(Screen.height, _size.y);

        _header.size.x = size.x;
        _header.position = new Vector2((Screen.width - size.x) / 2.0f, (Screen.height - size.y) / 2.0f);

        // The background sits between the header and the accept button. With a 600x500 window on
        // an 800x600 screen, a 50-high header and a 60-high button, it spans y 100 to 490.
        _backgroundRect = new Rect((Screen.width - size.x) / 2.0f,
                                    (Screen.height - size.y) / 2.0f + _header.size.y,
                                    size.x, size.y - _header.size.y - _acceptButton.size.y);

        // Relabelled every frame so the button names the side that is currently selected.
        _acceptButton.name = selectButtonString;
        _acceptButton.size.x = size.x;
        _acceptButton.position = new Vector2((Screen.width - size.x) / 2.0f,
                                               (Screen.height + size.y) / 2.0f - _acceptButton.size.y);

        // Inset by scrollMargin and shortened by dotAreaHeight to leave room for the page dots
        // underneath.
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
            // Alpha rises by deltaTime times fadeSpeed, so a fadeSpeed of 2 reaches full opacity
            // in about half a second. Drags can only begin while showing, and the mouse y is
            // flipped because Input.mousePosition counts from the bottom while GUI rects count
            // from the top.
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
                    // Once fully transparent, the buttons and this component are disabled, which
                    // stops Update, FixedUpdate and OnGUI until Show enables them again.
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

        // Per-frame mouse delta while dragging. The last one recorded before release decides
        // between swipe and drag in EndDrag.
        if (_dragging)
        {
            _deltaDrag = Input.mousePosition - _lastPosition;
            _lastPosition = Input.mousePosition;
        }

    }

    void OnGUI()
    {
        GUI.skin = skin;

        // GetAlpha scales each colour by the fade alpha, so the background and the content fade
        // together.
        GUI.color = GetAlpha(backgroundColor);
        GUI.DrawTexture(_backgroundRect, whitePixel);
        GUI.color = GetAlpha(Color.white);

        // Each shirt page and the opponent column are half the context width wide.
        float contextWidth = _contextRect.width;

        GUILayout.BeginArea(_contextRect);

        GUILayout.BeginHorizontal();

        // Only the player's shirt pages scroll. The opponent column sits outside the scroll view,
        // beside them.
        _scrollPosition = GUILayout.BeginScrollView(_scrollPosition);

        GUILayout.BeginHorizontal();
        for (int i = 0; i <  _maxShirts; i++)
        {
            GUILayout.BeginVertical(GUILayout.Width(contextWidth / 2.0f));

            // jerseyHeadlineString depends on _index rather than i, so every page shows the
            // headline of the current selection.
            GUILayout.Label(jerseyHeadlineString, _textStyle);

            GUILayout.Label(image, _logoStyle,
                            GUILayout.Width(contextWidth / 2.0f),
                            GUILayout.Height(image.height));
            GUILayout.EndVertical();
        }
        GUILayout.EndHorizontal();

        GUILayout.EndScrollView();

        GUILayout.BeginVertical();
        GUILayout.Label(opponentHeadlineString, _textStyle);

        GUILayout.Label(opponentImage, _logoStyle,
                        GUILayout.Width(contextWidth / 2.0f),
                        GUILayout.Height(opponentImage.height));
        GUILayout.EndVertical();

        GUILayout.EndHorizontal();

        GUILayout.EndArea();

        GUILayout.BeginArea(_dotArea);
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();

        // One dot per shirt page, with the one at _index drawn as dotSelected. The row is centred
        // by the flexible spaces on both sides.
        for (int i = 0; i < _maxShirts; i++)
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
        // GUI.color is global, so it is reset to keep other GUI drawing from inheriting the faded
        // colour.
        GUI.color = Color.white;
    }

    #endregion

    #region Protected

    /// <summary>
    /// Maps the page index to a side: 0 is Home, any other value is Away.
    /// </summary>
    protected TeamState selectedTeamState
    {
        get
        {
            return _index == 0 ? TeamState.Home : TeamState.Away;
        }
    }

    #endregion

    #region Private

    /// <summary>
    /// For example, a background alpha of 0.8 at window alpha 0.5 draws with alpha 0.4.
    /// </summary>
    Color GetAlpha(Color color)
    {
        return new Color(color.r, color.g, color.b, alpha * color.a);
    }

    #endregion

    #region Public

    /// <summary>
    /// Swaps in the real jersey containers and re-enables the window and its buttons. It then
    /// starts both preview pieces rotating and dresses them for the current _index.
    /// </summary>
    public void Show(TeamJerseyContainer playerJerseyContainer, TeamJerseyContainer opponentJerseyContainer)
    {
        _teamJerseyContainer = playerJerseyContainer;
        _opponentTeamJerseyContainer = opponentJerseyContainer;

        enabled = true;
        _acceptButton.enabled = true;
        _header.enabled = true;

        _state = State.Showing;
        GameController.SetAnimatedPlayerPieceRotate(true);
        GameController.SetAnimatedOpponentPlayerPieceRotate(true);

        ChangeAnimatedPieceMaterial();
    }

    public void Hide()
    {
        _state = State.Hiding;
    }

    #endregion

    #region Private

    /// <summary>
    /// Records the player's team with the chosen side as the player-one jersey, stops the preview
    /// rotation and applies player colours. It then fades the window out, starts the next
    /// tournament match with the same purchase, and sets the current game's state to Flickoff.
    /// </summary>
    private void Accept(object sender, System.EventArgs args)
    {
        JerseyPurchase selectedJerseyPurchaseState = new JerseyPurchase(_teamJerseyContainer.teamEnum, selectedTeamState);

        PurchaseInfoNew.SetPlayerOneJersey(selectedJerseyPurchaseState);
        
        GameController.SetAnimatedPlayerPieceRotate(false);
        GameController.SetAnimatedOpponentPlayerPieceRotate(false);

        MasterController.SetPlayerColors();

        Hide();

        MasterController.StartNextTournmentMatch(selectedJerseyPurchaseState);
        GameController.currentGame.state = Flickball.DataModel.Game.State.Flickoff;
    }



    private void BeginDrag()
    {
        // Remembers where the press started and the scroll position at that moment. FixedUpdate
        // offsets from these while _dragging is set.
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
            // Integer truncation of scroll divided by context width gives the page at the left
            // edge. For example, 450 over 300 gives 1.
            _index = (int)(_scrollPosition.x / _contextRect.width);

            // Swipe
            if (_deltaDrag.x > swipeTolerance)
            { }
            else if (_deltaDrag.x < -swipeTolerance)
            {
                // A fast leftward flick advances one page. A fast rightward flick keeps the
                // truncated page, which is the one to the left of the current position.
                _index++;
            }

            // Drag
            else
            {
                // A slow drag rounds to the nearer page: a scroll of 1.6 widths moves to page 2,
                // while 1.5 stays on page 1.
                if ((_scrollPosition.x / _contextRect.width) - _index > 0.5f)
                    _index++;
            }

            // Only the upper end is clamped, so a swipe past the last shirt stays on the last
            // shirt.
            if (_index > _maxShirts - 1)
                _index = _maxShirts - 1;


            // FixedUpdate then lerps the scroll to the start of the page, keeping the current
            // vertical target.
            _targetScrollPosition = new Vector2(_index * _contextRect.width, _targetScrollPosition.y);

            ChangeAnimatedPieceMaterial();
        }
    }

    /// <summary>
    /// The player piece wears the home or away material for _index. The opponent's material follows
    /// TournamentInfo's opponent side, independent of the player's pick.
    /// </summary>
    private void ChangeAnimatedPieceMaterial()
    {
        Material playerMaterial = (_index == 0) ?  _teamJerseyContainer.homeJersey :  _teamJerseyContainer.awayJersey;
        GameController.SetAnimatedPlayerMaterial(playerMaterial);

        Material opponentMaterial = (TournamentInfo.GetOpponentState() == TeamState.Home) ? _opponentTeamJerseyContainer.homeJersey : _opponentTeamJerseyContainer.awayJersey;
        GameController.SetAnimatedOpponentMaterial(opponentMaterial);
    }

    /// <summary>
    /// While dragging, the target follows the mouse on both axes. For example, pressing at x 500
    /// with scroll 0 and moving to 380 gives a target x of 120. While the button is held without a
    /// drag, such as on the scrollbar, the target tracks the scroll view's own position, so the
    /// lerp does not pull it back after release.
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
    #region Properties

    /// <summary>
    /// Localized text for the selected side's lowercase name. For example, Home becomes the key
    /// home.
    /// </summary>
    private string jerseyHeadlineString
    {
        get
        {
            return Localization.Text(selectedTeamState.ToString().ToLower());
        }
    }

    private string opponentHeadlineString
    {
        get
        {
            // Short team-name key built from the opponent's lowercase team enum.
            return Localization.Text(string.Format("team-name-short-{0}", _opponentTeamJerseyContainer.teamEnum.ToString().ToLower()));
        }
    }

    private string selectButtonString
    {
        get
        {
            // Select label followed by the localized side, rebuilt each time it is read.
            return Localization.Text("button-select") + " " +Localization.Text(selectedTeamState.ToString().ToLower());
        }
    }

    #endregion
    #endregion
}
