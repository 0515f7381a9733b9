/*
 * Lists one tournament round's matches in a fading, scrollable window. Back fills the left half of
 * the bottom edge and Continue the right half. Show must run first: it sets windowState, copies
 * the round's matches from TournamentInfo and writes the header, and OnGUI reads that list. Each
 * row shows home team, home goals, a separator, away goals and away team, and the player's match
 * is tinted red. Accept and Back hide the window at once and hand control to MasterController.
 * Where they lead depends on whether the window was opened before or after a match. Dragging
 * inside the list scrolls it, with FixedUpdate easing toward the pointer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TournamentMatchWindow : MonoBehaviour {

    private enum State {
        Hiding,
        Showing
    }
    
    public string localizationKey;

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
    private State _state;

	private WindowButton _acceptButton;
	private WindowButton _backButton;
	private WindowButton _header;

    private List<TournamentMatch> matches;

    /// <summary>
    /// Kept from Show so Accept and Back can route by when the window was opened.
    /// </summary>
    private TournamentMatchState windowState;

	/// <summary>
	/// The three styles share font, padding and wrapping and differ only in alignment. This pulls
	/// both team names toward the centre columns.
	/// </summary>
	private GUIStyle _textMiddleStyle;
    private GUIStyle _textLeftStyle;
    private GUIStyle _textRightStyle;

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

    /// <summary>
    /// Width of the "--" column in each row's middle. Each goal column gives up half of it.
    /// </summary>
    private int _middleSlashWidth = 70;
    private Vector2 _teamNameSize = new Vector2(100+70, 36); //width: 170

	private void Start () {
		_header = Instantiate(buttonPrefab) as WindowButton;
		// Temporary text. Show replaces it by using the localized key as a format string with
		// round numbers.
		_header.name = Localization.Text(string.Format(localizationKey, TournamentInfo.roundNr));
		_header.clickable = false;
        _header.transform.parent = transform;

		_acceptButton = Instantiate(buttonPrefab) as WindowButton;
		_acceptButton.name = Localization.Text("button-continue");
		_acceptButton.clickable = true;
		_acceptButton.Clicked += Accept;
		_acceptButton.transform.parent = transform;

		_backButton = Instantiate(buttonPrefab) as WindowButton;
		_backButton.name = Localization.Text("button-back");
		_backButton.clickable = true;
		_backButton.Clicked += Back;
		_backButton.transform.parent = transform;

		_textMiddleStyle = new GUIStyle();
		_textMiddleStyle.alignment = TextAnchor.MiddleCenter;
		_textMiddleStyle.padding = padding;
		_textMiddleStyle.font = font;
		_textMiddleStyle.normal.textColor = textColor;
		_textMiddleStyle.wordWrap = true;

		_textRightStyle = new GUIStyle();
        _textRightStyle.alignment = TextAnchor.MiddleRight;
        _textRightStyle.padding = padding;
        _textRightStyle.font = font;
        _textRightStyle.normal.textColor = textColor;
        _textRightStyle.wordWrap = true;

		_textLeftStyle = new GUIStyle();
		_textLeftStyle.alignment = TextAnchor.MiddleLeft;
		_textLeftStyle.padding = padding;
		_textLeftStyle.font = font;
		_textLeftStyle.normal.textColor = textColor;
		_textLeftStyle.wordWrap = true;
		
		_scrollPosition = Vector2.zero;
		
		// Scrollbar width plus its margins, read from the skin once and reserved on the right of
		// the list.
		_scroolWidth = skin.verticalScrollbar.fixedWidth + skin.verticalScrollbar.margin.left + skin.verticalScrollbar.margin.right;
		
		// Saves the inspector size. Update clamps it to the screen each frame.
		_size = size;
		
		Hide();
	}

    private void Update () {
        size.x = Mathf.Min(Screen.width, _size.x);
        size.y = Mathf.Min(Screen.height, _size.y);
        
        _header.size.x = size.x;
        _header.position = new Vector2((Screen.width - size.x)/2, (Screen.height - size.y)/2);
        
        _backgroundRect = new Rect((Screen.width - size.x)/2, (Screen.height - size.y)/2 + _header.size.y, size.x, size.y - _header.size.y - _acceptButton.size.y);
        
		_acceptButton.size.x = size.x/2;
		// Continue starts at the screen centre and Back at the window's left edge. Each is half
		// the window wide, so together they fill the bottom strip, and both are placed using
		// Continue's height.
		_acceptButton.position = new Vector2(Screen.width/2, (Screen.height + size.y)/2 - _acceptButton.size.y);

		_backButton.size.x = size.x/2;
		_backButton.position = new Vector2((Screen.width - size.x)/2, (Screen.height + size.y)/2 - _acceptButton.size.y);

		_contextRect = new Rect(_backgroundRect.x + scrollMargin.left, _backgroundRect.y + scrollMargin.top, _backgroundRect.width - scrollMargin.left - scrollMargin.right, _backgroundRect.height - scrollMargin.top - scrollMargin.bottom);
		
		// Leaves out the scrollbar so pressing it does not start a drag. The mouse y is flipped
		// below because Input counts from the bottom and GUI from the top.
		_dragRect = new Rect(_contextRect.x, _contextRect.y, _contextRect.width - _scroolWidth, _contextRect.height);
		
		_header.alpha = alpha;
		_acceptButton.alpha = alpha;
		_backButton.alpha = alpha;
        
        switch (_state) {
            case State.Showing:
                if (alpha >= 1f) {
                    alpha = 1f;
                }
                else {
                    alpha += Time.deltaTime * fadeSpeed;
                }
                if (Input.GetMouseButtonDown(0)) {
                    if (_dragRect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y))) {
                        BeginDrag();
                    }
                }
                break;
            case State.Hiding:
                if (alpha <= 0f) {
                    alpha = 0f;
                    _header.enabled = false;
                    _acceptButton.enabled = false;
                    enabled = false;
                }
                else {
                    alpha -= Time.deltaTime * fadeSpeed;
                }
                break;
        }
        
        // Outside the state switch, so a release ends a drag in either state.
        if (Input.GetMouseButtonUp(0)) {
            EndDrag();
        }
	}
	
	private void OnGUI () {
		GUI.skin = skin;
		
		GUI.color = GetAlpha(backgroundColor);
		GUI.DrawTexture(_backgroundRect, whitePixel);
        GUI.color = GetAlpha(Color.white);

		GUILayout.BeginArea(_contextRect);
		
        // Row width leaves room for the scrollbar and the skin's box margins.
        float w = _contextRect.width - _scroolWidth - skin.box.margin.left - skin.box.margin.right;
        
        // Requires Show to have run first; matches is null until then. The rows scroll as dragged.
        _scrollPosition = GUI.BeginScrollView(new Rect(0, 0, _contextRect.width, _contextRect.height), _scrollPosition,
            new Rect(0, 0, w, _teamNameSize.y * (matches.Count + 1.5f)), false, true);
        for (int i = 0; i < matches.Count; i++) {
            // Rows are one name height apart, starting a quarter row below the first. With
            // 36-pixel rows and four matches they start at y 45, 81, 117 and 153, and the last
            // ends at 189 inside the 198-pixel content.
            GUI.BeginGroup(new Rect(0, _teamNameSize.y*(i+1.25f), w, _teamNameSize.y));
            DrawMatch(matches[i], w);
            GUI.EndGroup();
        }
        GUI.EndScrollView();
        
		GUILayout.EndArea();
		GUI.color = Color.white;
	}
    private void DrawTop(){

    }
    private void DrawMatch(TournamentMatch match, float width) {
        // All three styles are recoloured for every row, so a red row never leaks into later rows.
        // This also overrides the inspector textColor set in Start.
        if (match.hasPlayer) { // Color red if player is participant
            _textLeftStyle.normal.textColor = Color.red;
            _textMiddleStyle.normal.textColor = Color.red;
            _textRightStyle.normal.textColor = Color.red;
        } else {
            _textLeftStyle.normal.textColor = Color.white;
            _textMiddleStyle.normal.textColor = Color.white;
            _textRightStyle.normal.textColor = Color.white;
        }
			
		// The width is split into quarters with the middle column cut out. For width 400 the
		// columns are home name 0-100, home goals 100-165, "--" 165-235, away goals 235-300 and
		// away name 300-400. Names come from keys built from the lower-cased team value.
		GUI.Label(new Rect(0, 0, width/4, _teamNameSize.y), Localization.Text("team-name-short-" + match.homeTeam.ToString().ToLower()), _textRightStyle);
		GUI.Label(new Rect(width/4, 0, width/4 - _middleSlashWidth/2, _teamNameSize.y), ":   " + match.homeGoals.ToString(), _textMiddleStyle);
		GUI.Label(new Rect(width/2 - _middleSlashWidth/2, 0, _middleSlashWidth, _teamNameSize.y), "--", _textMiddleStyle);
        GUI.Label(new Rect(width/2 + _middleSlashWidth/2, 0, width/4 - _middleSlashWidth/2, _teamNameSize.y), match.awayGoals.ToString()+ "   :", _textMiddleStyle);
		GUI.Label(new Rect(3*width/4, 0, width/4, _teamNameSize.y), Localization.Text("team-name-short-" + match.awayTeam.ToString().ToLower()), _textLeftStyle);
    }

	private Color GetAlpha(Color color) {
		return new Color(color.r, color.g, color.b, alpha*color.a);
	}

    public void Show(TournamentMatchState windowState){
        this.windowState = windowState;
        
        //This window needs to display the current roundNr+1(Before the match) or the current roundNr(After the match)
        switch (this.windowState) {
            case TournamentMatchState.BeforeMatch:
                // Before and after a match pass 0 and 1 to GetThisRoundMatches. The result is
                // copied into a new list, fixing what this showing displays.
                matches = new List<TournamentMatch>(TournamentInfo.GetThisRoundMatches(0));
                
                // With roundNr 2 of 5, the header shows round 3 here and round 2 in the AfterMatch
                // case, with 5 as the total in both.
                _header.name = string.Format(Localization.Text(localizationKey), TournamentInfo.roundNr+1, TournamentInfo.numberTotalRound);
                break;
            case TournamentMatchState.AfterMatch:
                matches = new List<TournamentMatch>(TournamentInfo.GetThisRoundMatches(1));
                
                _header.name = string.Format(Localization.Text(localizationKey), TournamentInfo.roundNr, TournamentInfo.numberTotalRound);
                break;
        }
        
        // Enabling comes after the switch, so the list and header are set before the next Update
        // or OnGUI.
        enabled = true;
        _acceptButton.enabled = true;
        _backButton.enabled = true;
        _header.enabled = true;
        
        _state = State.Showing;
    }

	public void Hide() {
        _state = State.Hiding;
        // Disabling takes effect at once, so Update's Hiding branch and its fade-out do not run
        // after this call.
        enabled = false;
        _acceptButton.enabled = false;
        _backButton.enabled = false;
        _header.enabled = false;
    }
	
	private void Accept(object sender, EventArgs args) {
        Hide();
        // Hide leaves windowState unchanged. Continue before a match goes to jersey selection, and
        // after a match it continues the tournament.
        switch (windowState) {
            case TournamentMatchState.BeforeMatch:
                MasterController.ShowSelectJerseyTournamentWindow(); //First we need to know which colors to use
                break;
            case TournamentMatchState.AfterMatch:
                MasterController.ContinueTournament();
                break;
        }
	}
	
	private void Back(object sender, EventArgs args) {
        Hide();
        // Back before a match continues the tournament, and after a match it returns to the main
        // menu.
        switch (windowState) {
            case TournamentMatchState.BeforeMatch:
                MasterController.ContinueTournament();
                break;
            case TournamentMatchState.AfterMatch:
                MasterController.MainMenu();
                break;
        }
	}
	
	private void BeginDrag() {
		// FixedUpdate measures the drag from this press-time pointer and scroll.
		_dragStartPosition = Input.mousePosition;
		_dragStartScroll = _scrollPosition;
		_dragging = true;
	}
	
	private void EndDrag() {
		if (_dragging) {
			_dragging = false;
		}
	}
	
	private void FixedUpdate() {
		if (_dragging) {
			// Moving the pointer up raises the target scroll by the same amount, so the content
			// follows the pointer.
			_targetScrollPosition = _dragStartScroll - Vector2.up*(_dragStartPosition.y - Input.mousePosition.y);
		}
		
		// Holding the button without a drag freezes the target at the current scroll. Otherwise
		// the scroll eases toward the target by the fraction dragLerp each fixed step, continuing
		// after release.
		if (Input.GetMouseButton(0) && !_dragging) {
			_targetScrollPosition = _scrollPosition;
		}
		else {
			_scrollPosition = Vector2.Lerp(_scrollPosition, _targetScrollPosition, dragLerp);
		}
	}
}
