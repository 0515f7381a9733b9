/*
 * Drives a fading, centered IMGUI window where a player swipes between a team's home and away
 * jersey pages and assigns the shown jersey to Player 1 or Player 2. Show fills in the team
 * container and the player, and must come after Start has built the header and buttons. Update
 * recomputes every layout rect from the screen each frame and advances the fade, and OnGUI draws
 * from those rects. A drag begins in Update, FixedUpdate eases the scroll toward the pointer, and
 * EndDrag snaps to a page index that selects the headline text and the material on the animated
 * player piece.
 */
using UnityEngine;
using System.Linq;
using System;

public class PurchaseJerseyWindow : MonoBehaviour {
    public string localizationKey;
    public WindowButton buttonPrefab;
    public Texture2D whitePixel, dot, dotSelected;
    public Color backgroundColor;

    public Font font;
    public Color textColor;
    public Vector2 size;

    public RectOffset scrollMargin;
    public RectOffset padding;

    public float dotAreaHeight, dotSize, dotSpace;

    public float alpha;
    public float fadeSpeed;

    public GUISkin skin;

    public float dragLerp;
    public float swipeTolerance;

    public RenderTexture image;

    private WindowButton _backButton;
    private WindowButton _acceptButton;
    private WindowButton _header;
    private GUIStyle _textStyle,_logoStyle;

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

    private Vector3 _lastPosition,_deltaDrag;

    private Rect _dotArea;

    private int _index;
    private TeamSelectState _teamSelectState;
    private TeamJerseyContainer _teamJerseyContainer;

    /// <summary>
    /// Page 0 means home and any other index means away, so the headline, the button label and the
    /// purchase lookup all follow the page shown.
    /// </summary>
    protected TeamState selectedTeamState {  get { return _index == 0 ? TeamState.Home : TeamState.Away ; }}

    /// <summary>
    /// Pages laid out and dotted: home and away. EndDrag clamps the index to them.
    /// </summary>
    private int _maxShirts = 2;

    /// <summary>
    /// Set by Show and read by Accept to decide whose jersey is stored.
    /// </summary>
    private SelectedPlayer _selectedPlayer;

    enum State {
        Hiding, Showing
    }
    private State _state;

    /// <summary>
    /// Built from the lowercased team state: for Away it joins the texts for the keys "away" and
    /// "jersey".
    /// </summary>
    private string jerseyHeadlineString {
        get { return Localization.Text(selectedTeamState.ToString().ToLower())+" "+Localization.Text("jersey"); }
    }
    private string selectButtonString {
        get { return Localization.Text("button-select")+ " " + Localization.Text(selectedTeamState.ToString().ToLower()); }
    }

    /// <summary>
    /// While hiding it returns false without querying purchases.
    /// </summary>
    private bool hasPurchaseTeam {
        get { 
            if (_state == State.Showing)
                return PurchaseInfoNew.HasPurchasedTeam(new JerseyPurchase(_teamJerseyContainer.teamEnum, selectedTeamState));
            
            return false;
        }
    }

    private string getAppstoreCode {
        get { return _index == 0 ? _teamJerseyContainer.homeJerseyAppStoreCode : _teamJerseyContainer.awayJerseyAppStoreCode ; }
    }

    /// <summary>
    /// Creates the three buttons from the prefab and parents them here. _size keeps the inspector
    /// size as the upper bound that Update clamps to the screen.
    /// </summary>
    void Start () {
        _teamJerseyContainer = new TeamJerseyContainer(TeamJersey.Standard);

        _header = Instantiate(buttonPrefab) as WindowButton;
        _header.clickable = false;
        _header.transform.parent = transform;

        _acceptButton = Instantiate(buttonPrefab) as WindowButton;
        _acceptButton.name = selectButtonString;
        _acceptButton.clickable = true;
        _acceptButton.Clicked += Accept;
        _acceptButton.transform.parent = transform;
        _acceptButton.drawSeparator = true;

        _backButton = Instantiate(buttonPrefab) as WindowButton;
        _backButton.name = Localization.Text("button-back");
        _backButton.clickable = true;
        _backButton.Clicked += Back;
        _backButton.transform.parent = transform;


        _textStyle = new GUIStyle();
        _textStyle.alignment = TextAnchor.UpperCenter;
        _textStyle.padding = padding;
        _textStyle.font = font;
        _textStyle.normal.textColor = textColor;
        _textStyle.wordWrap = true;

        _logoStyle = new GUIStyle();
        _logoStyle.alignment = TextAnchor.MiddleCenter;

        _scrollPosition = Vector2.zero;
        // Horizontal room taken by the vertical scrollbar. It is removed from the drag area, so a
        // press on the scrollbar does not start a drag.
        _scroolWidth = skin.verticalScrollbar.fixedWidth + skin.verticalScrollbar.margin.left + skin.verticalScrollbar.margin.right;

        _size = size;

        // Ends in the hiding state, so the first frames fade alpha to zero and disable the window
        // until Show is called.
        Hide();
    }

    void Update () {
        // Clamps from the stored _size every frame: _size.x of 800 on a 600-wide screen gives 600,
        // and the window then starts at x 0.
        size.x = Mathf.Min(Screen.width, _size.x);
        size.y = Mathf.Min(Screen.height, _size.y);

        _header.size.x = size.x;
        _header.position = new Vector2((Screen.width - size.x)/2, (Screen.height - size.y)/2);

        // The background fills the space between the header at the top and the accept and back
        // buttons stacked at the bottom.
        _backgroundRect = new Rect((Screen.width - size.x)/2, (Screen.height - size.y)/2+_header.size.y, size.x, size.y-_header.size.y - _acceptButton.size.y - _backButton.size.y);

        _acceptButton.name = selectButtonString;

        _acceptButton.size.x = size.x;
        // Accept sits two button heights above the window's bottom edge and back sits one height
        // above it, so the two stack when their heights match.
        _acceptButton.position = new Vector2((Screen.width - size.x)/2, (Screen.height+size.y)/2-_acceptButton.size.y*2);

        _backButton.size.x = size.x;
        _backButton.position = new Vector2((Screen.width - size.x)/2, (Screen.height+size.y)/2-_backButton.size.y);

        // The scroll area is the background minus scrollMargin, with dotAreaHeight kept free below
        // it for the page dots.
        _contextRect = new Rect(_backgroundRect.x+scrollMargin.left,_backgroundRect.y+scrollMargin.top,  _backgroundRect.width-scrollMargin.left-scrollMargin.right,  _backgroundRect.height-scrollMargin.top-scrollMargin.bottom-dotAreaHeight);
        _dragRect = new Rect(_contextRect.x,_contextRect.y,  _contextRect.width-_scroolWidth,  _contextRect.height);

        _dotArea = new Rect(_contextRect.x, _contextRect.y + _contextRect.height, _contextRect.width, dotAreaHeight);

        _header.alpha = alpha;
        _acceptButton.alpha = alpha;
        _backButton.alpha = alpha;

        // Fades in or out at fadeSpeed per second. Alpha is copied to the buttons above before
        // this step, so they trail the window by one frame.
        switch (_state) {
            case State.Showing:
                if (alpha >= 1)
                    alpha = 1;
                else
                    alpha += Time.deltaTime * fadeSpeed;

                if (Input.GetMouseButtonDown(0)) {
                    // Input.mousePosition counts y from the bottom left and GUI rects count it
                    // from the top left, so y is flipped.
                    if (_dragRect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
                        BeginDrag();
                }
                break;
            case State.Hiding:
                // Once alpha reaches zero, disabling this component stops Update, FixedUpdate and
                // OnGUI until Show enables it again.
                if (alpha <= 0) {
                    alpha = 0;
                    _header.enabled = false;
                    _acceptButton.enabled = false;
                    _backButton.enabled = false;
                    enabled = false;
                }
                else
                    alpha -= Time.deltaTime * fadeSpeed;
                break;
        }

        // Runs in either state, so a drag released during a fade-out still snaps to a page.
        if (Input.GetMouseButtonUp(0))
            EndDrag();

        // Keeps only the last frame's pointer movement. EndDrag reads it as the swipe direction.
        if (_dragging) {
            _deltaDrag = Input.mousePosition - _lastPosition;
            _lastPosition = Input.mousePosition;
        }

    }

    void OnGUI () {
        GUI.skin = skin;

        GUI.color = GetAlpha(backgroundColor);
        GUI.DrawTexture(_backgroundRect, whitePixel);
        GUI.color = GetAlpha(Color.white);

        GUILayout.BeginArea(_contextRect);
        _scrollPosition = GUILayout.BeginScrollView(_scrollPosition);
        GUILayout.BeginHorizontal();
        // Each page is exactly one context width inside a horizontal group, so page i starts at
        // scroll x = i * width, which EndDrag relies on. Every page shows the same headline and
        // render texture, both following the current _index.
        for (int i = 0; i < _maxShirts; i++) {
            GUILayout.BeginVertical(GUILayout.Width(_contextRect.width));
            GUILayout.Label(jerseyHeadlineString, _textStyle);
            float width = _contextRect.width;
            GUILayout.Label(image, _logoStyle, GUILayout.Width(width), GUILayout.Height(image.height));
            GUILayout.EndVertical();
        }
        GUILayout.EndHorizontal();
        GUILayout.EndScrollView();
        GUILayout.EndArea();

        // Flexible space on both sides centers the dots, and the dot matching _index gets the
        // selected texture.
        GUILayout.BeginArea(_dotArea);
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        for (int i = 0; i < _maxShirts; i++) {
            if (i > 0)
                GUILayout.Space(dotSpace);
            GUI.DrawTexture(GUILayoutUtility.GetRect(dotSize, dotSize, GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false)), i == _index ? dotSelected : dot);

        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndArea();

        GUI.color = Color.white;
    }

    /// <summary>
    /// Multiplies the color's own alpha by the window alpha: 0.8 at a window alpha of 0.5 gives
    /// 0.4.
    /// </summary>
    private Color GetAlpha(Color color) {
        return new Color(color.r, color.g, color.b, alpha * color.a);
    }

    /// <summary>
    /// Needs Start to have run first, because it writes to the buttons Start created. _index is not
    /// reset, so the page last viewed stays selected and its material is applied at the end.
    /// </summary>
    public void Show(TeamSelectState teamSelectState, TeamJerseyContainer teamJerseyContainer, SelectedPlayer selectedPlayer) {

        _teamJerseyContainer = teamJerseyContainer;
        _teamSelectState = teamSelectState;

        _selectedPlayer = selectedPlayer;

        _header.name = Localization.Text(string.Format("team-name-{0}",_teamJerseyContainer.teamEnum.ToString().ToLower()));

        enabled = true;
        _acceptButton.enabled = true;
        _backButton.enabled = true;
        _header.enabled = true;
        _state = State.Showing;
        GameController.SetAnimatedPlayerPieceRotate(true);
        _acceptButton.name = selectButtonString;
        ChangeAnimatedPieceMaterial();
    }
    public void Hide() {
        _state = State.Hiding;
    }

    /// <summary>
    /// Stores the shown page's jersey for the chosen player. Any other SelectedPlayer value stores
    /// nothing, yet player colors are still refreshed. The window stays open.
    /// </summary>
    private void Accept(object sender, EventArgs args) {
        var teamPurchase = new JerseyPurchase(_teamJerseyContainer.teamEnum,selectedTeamState);
        switch (_selectedPlayer) {
            case SelectedPlayer.Player1:
                PurchaseInfoNew.SetPlayerOneJersey(teamPurchase);
                break;
            case SelectedPlayer.Player2:
                PurchaseInfoNew.SetPlayerTwoJersey(teamPurchase);
                break;
        }

        MasterController.SetPlayerColors();
    }

    /// <summary>
    /// Fades out, stops the piece rotating and returns to the jersey menu with the state passed to
    /// Show.
    /// </summary>
    private void Back(object sender, EventArgs args) {
        Hide();

        GameController.SetAnimatedPlayerPieceRotate(false);

        MasterController.ShowJerseyMenu(_teamSelectState);
    }

    /// <summary>
    /// Records the drag start in both screen space and scroll space, and FixedUpdate measures all
    /// movement from these.
    /// </summary>
    private void BeginDrag () {
        _dragStartPosition = Input.mousePosition;
        _lastPosition = Input.mousePosition;
        _dragStartScroll = _scrollPosition;
        _dragging = true;
    }
    private void EndDrag () {
        if (_dragging) {
            _dragging = false;
            // Takes the floor of the scroll position in pages: width 300 and scroll x 420 give
            // 1.4, so page 1.
            _index = (int)(_scrollPosition.x / _contextRect.width);
            // A leftward move past swipeTolerance advances one page and a rightward one keeps the
            // floored page. Otherwise the nearer page wins: scroll x 200 on width 300 gives 0.67,
            // so page 1.
            if (_deltaDrag.x > swipeTolerance) {
            }
            else if (_deltaDrag.x < -swipeTolerance) {
                _index++;
            }
            else if (_scrollPosition.x / _contextRect.width - _index > 0.5f)
                _index++;
            

            // Only the upper end is clamped: a leftward swipe on page 1 gives 2, which becomes 1.
            if (_index > _maxShirts - 1)
                _index = _maxShirts - 1;


            // FixedUpdate then eases the scroll to this page's left edge, and y keeps the earlier
            // target.
            _targetScrollPosition = new Vector2(_index * _contextRect.width, _targetScrollPosition.y);


            ChangeAnimatedPieceMaterial();
        }
    }

    /// <summary>
    /// Chooses the material by the same index rule as selectedTeamState.
    /// </summary>
    private void ChangeAnimatedPieceMaterial() {
        var jerseyMaterial = _index == 0 ? _teamJerseyContainer.homeJersey : _teamJerseyContainer.awayJersey;
        GameController.SetAnimatedPlayerMaterial(jerseyMaterial);
    }

    void FixedUpdate () {
        if (_dragging) {
            // Pointer movement is inverted on x, so moving 100 px left raises target x by 100 and
            // reveals the next page. Input y grows upward, so moving up 50 px raises target y by
            // 50.
            _targetScrollPosition = _dragStartScroll - Vector2.up * (_dragStartPosition.y - Input.mousePosition.y) + Vector2.right * (_dragStartPosition.x - Input.mousePosition.x);
        }

        // A press that did not start a drag, such as one on the scrollbar, pins the target to the
        // current scroll so the lerp does not fight it. Otherwise the scroll closes dragLerp of
        // the gap each fixed step.
        if (Input.GetMouseButton(0) && !_dragging) {
            _targetScrollPosition = _scrollPosition;
        }
        else
            _scrollPosition = Vector2.Lerp(_scrollPosition, _targetScrollPosition, dragLerp);


    }
}
