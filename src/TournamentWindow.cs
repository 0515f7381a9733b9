/*
 * Shows the tournament standings as a fading, centred window: a non-clickable header, a scrollable
 * table of every team in TournamentInfo._teams, and back and continue buttons, all made from one
 * WindowButton prefab. Update recomputes the layout from the screen size each frame, fades alpha
 * and starts mouse drags. OnGUI draws the table with that alpha, and FixedUpdate turns a drag into
 * a smoothed scroll position. Continue goes to the next tournament match or the finish window, and
 * back returns to the main menu.
 */
using UnityEngine;
using System;

public class TournamentWindow : MonoBehaviour {
	public string localizationKey;
	public WindowButton buttonPrefab;
	public Texture2D whitePixel;
	public Color backgroundColor;
	public Font font;
	public Color textColor;
	public Vector2 size;
	public RectOffset scrollMargin;
	public RectOffset padding;
	/// <summary>
	/// Current opacity, moved by fadeSpeed per second and copied to all three buttons each frame.
	/// </summary>
	public float alpha, fadeSpeed;
	public GUISkin skin;
	public float dragLerp;
	
	private WindowButton _acceptButton;
	private WindowButton _backButton;
	private WindowButton _header;
	
	/// <summary>
	/// Rank and stat columns are 57 wide, the name column 130, every row 36 high; the header ends
	/// at 57 + 130 + 6 × 57 = 529.
	/// </summary>
	private Vector2 _numbersSize = new Vector2(57, 36);
	private Vector2 _teamNameSize = new Vector2(130, 36);
	
	private GUIStyle _textMiddleStyle;
	private GUIStyle _textLeftStyle;
	
	private Rect _backgroundRect;
	private Rect _contextRect;
	private Rect _dragRect;
	
	private Vector2 _scrollPosition;
	/// <summary>
	/// Horizontal room taken by the vertical scrollbar and its margins.
	/// </summary>
	private float _scroolWidth;
	
	private bool _dragging;
	private Vector2 _dragStartPosition;
	private Vector2 _dragStartScroll;
	private Vector2 _targetScrollPosition;
	
	/// <summary>
	/// The inspector size kept as an upper limit, because size is overwritten with screen-clamped
	/// values each frame.
	/// </summary>
	private Vector2 _size;
	
	private State _state;
	private enum State {
		Hiding, Showing
	}
	
	///////////////////////////////////////////
	private void Start() {
		// WindowButton draws its object name as its label, so the localized title is stored there.
		_header = (WindowButton)Instantiate(buttonPrefab);
		_header.name = Localization.Text("window-" + localizationKey + "-title");
		_header.clickable = false;
		_header.transform.parent = transform;
		
		_acceptButton = (WindowButton)Instantiate(buttonPrefab);
		_acceptButton.name = Localization.Text("button-continue");
		_acceptButton.clickable = true;
		// Clicked is raised when the button reaches its Selected state.
		_acceptButton.Clicked += Accept;
		_acceptButton.transform.parent = transform;
		
		_backButton = (WindowButton)Instantiate(buttonPrefab);
		_backButton.name = Localization.Text("button-back");
		_backButton.clickable = true;
		_backButton.Clicked += CloseTournament;
		_backButton.transform.parent = transform;
		
		_textMiddleStyle = new GUIStyle();
		_textMiddleStyle.alignment = TextAnchor.MiddleCenter;
		_textMiddleStyle.padding = padding;
		_textMiddleStyle.font = font;
		_textMiddleStyle.normal.textColor = textColor;
		_textMiddleStyle.wordWrap = true;
		
		_textLeftStyle = new GUIStyle();
		_textLeftStyle.alignment = TextAnchor.MiddleLeft;
		_textLeftStyle.padding = padding;
		_textLeftStyle.font = font;
		_textLeftStyle.normal.textColor = textColor;
		_textLeftStyle.wordWrap = true;
		
		_scrollPosition = Vector2.zero;
		
		_scroolWidth = skin.verticalScrollbar.fixedWidth + skin.verticalScrollbar.margin.left + skin.verticalScrollbar.margin.right;
		
		_size = size;
		// Starts hidden; nothing is drawn until Show is called.
		Hide();
	}
	
	private void Update() {
		// A size of 800x600 on a 640x480 screen becomes 640x480.
		size.x = Mathf.Min(Screen.width, _size.x);
		size.y = Mathf.Min(Screen.height, _size.y);
		
		_header.size.x = size.x;
		_header.position = new Vector2((Screen.width - size.x) / 2.0f, (Screen.height - size.y) / 2.0f);
		// The background fills the gap between header and buttons; on 1024x768 with size 800x600,
		// a 50 high header and 60 high buttons, it starts at 112, 134 and is 490 high.
		_backgroundRect = new Rect((Screen.width - size.x) / 2.0f, ((Screen.height - size.y) / 2.0f) + _header.size.y, size.x, size.y - _header.size.y - _acceptButton.size.y);
		
		_acceptButton.size.x = size.x / 2.0f;
		// Continue takes the right half from the screen centre, back the left half from the window
		// edge, both placed using the continue button's height.
		_acceptButton.position = new Vector2(Screen.width / 2, (Screen.height + size.y) / 2.0f - _acceptButton.size.y);
		_backButton.size.x = size.x / 2.0f;
		_backButton.position = new Vector2((Screen.width - size.x) / 2.0f, (Screen.height + size.y) / 2.0f - _acceptButton.size.y);
		
		_contextRect = new Rect(_backgroundRect.x + scrollMargin.left, _backgroundRect.y + scrollMargin.top, _backgroundRect.width - scrollMargin.left - scrollMargin.right, _backgroundRect.height - scrollMargin.top - scrollMargin.bottom);
		
		// The scrollbar strip is left out, so pressing on it does not start a drag.
		_dragRect = new Rect(_contextRect.x, _contextRect.y, _contextRect.width - _scroolWidth, _contextRect.height);
		
		_header.alpha = alpha;
		_acceptButton.alpha = alpha;
		_backButton.alpha = alpha;
		switch( _state ) {
		case State.Showing:
			if( alpha >= 1.0f ) {
				alpha = 1.0f;
			}
			else {
				alpha += Time.deltaTime * fadeSpeed;
			}
			
			if( Input.GetMouseButtonDown(0) ) {
				// Input.mousePosition counts y from the bottom, GUI rectangles from the top, hence
				// the flip.
				if( _dragRect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)) ) {
					BeginDrag();
				}
			}
			break;
		case State.Hiding:
			if( alpha <= 0 ) {
				alpha = 0;
				_header.enabled = false;
				_acceptButton.enabled = false;
				enabled = false;
			}
			else {
				alpha -= Time.deltaTime * fadeSpeed;
			}
			break;
		}
		
		// Releasing the button anywhere ends a drag, even outside the window.
		if( Input.GetMouseButtonUp(0) ) {
			EndDrag();
		}
	}

	private void OnGUI() {
		GUI.skin = skin;
		GUI.color = GetAlpha(backgroundColor);
		GUI.DrawTexture(_backgroundRect, whitePixel);
		GUI.color = GetAlpha(Color.white);
		GUILayout.BeginArea(_contextRect);
		
		// Content height is row height × (teams + 1.5); 8 teams give 36 × 9.5 = 342. The last two
		// arguments keep the vertical scrollbar always visible.
		_scrollPosition = GUI.BeginScrollView(
			new Rect(0, 0, _contextRect.width, _contextRect.height),
			_scrollPosition,
			new Rect(0, 0, _contextRect.width - skin.verticalScrollbarUpButton.normal.background.width, _numbersSize.y * (TournamentInfo._teams.Count + 1.5f)),
			false, true );
		
		float availableWidth = _contextRect.width - _scroolWidth - skin.box.margin.left - skin.box.margin.right;
		
		GUI.BeginGroup(new Rect(0, 0, availableWidth, _numbersSize.y));
		DrawTop();
		GUI.EndGroup();
		for(int i = 0; i < TournamentInfo._teams.Count; i++) {
			// Rows start 1.25 rows down, leaving a quarter-row gap below the header row.
			GUI.BeginGroup(new Rect(0, _numbersSize.y * (i + 1.25f), availableWidth, _numbersSize.y));
			DrawTeam(TournamentInfo._teams[i], i + 1);
			
			GUI.EndGroup();
		}
		
		GUI.EndScrollView();
		
		GUILayout.EndArea();
		GUI.color = Color.white;
	}
	
	private void DrawTop() {
		// The rows leave their own colour on the shared styles, so the header sets its own.
		_textLeftStyle.normal.textColor = textColor;
		_textMiddleStyle.normal.textColor = textColor;
		float currentX = _numbersSize.x;
		
		GUI.Label(new Rect(currentX, 0, _teamNameSize.x, _teamNameSize.y), Localization.Text("tournament-header-team"), _textLeftStyle);
		currentX += _teamNameSize.x;
		GUI.Label(new Rect(currentX, 0, _numbersSize.x, _numbersSize.y), Localization.Text("tournament-header-matches"), _textMiddleStyle);
		currentX += _numbersSize.x;
		GUI.Label(new Rect(currentX, 0, _numbersSize.x, _numbersSize.y), Localization.Text("tournament-header-win"), _textMiddleStyle);
		currentX += _numbersSize.x;
		GUI.Label(new Rect(currentX, 0, _numbersSize.x, _numbersSize.y), Localization.Text("tournament-header-draw"), _textMiddleStyle);
		currentX += _numbersSize.x;
		GUI.Label(new Rect(currentX, 0, _numbersSize.x, _numbersSize.y), Localization.Text("tournament-header-loss"), _textMiddleStyle);
		currentX += _numbersSize.x;
		GUI.Label(new Rect(currentX, 0, _numbersSize.x, _numbersSize.y), Localization.Text("tournament-header-goals"), _textMiddleStyle);
		currentX += _numbersSize.x;
		GUI.Label(new Rect(currentX, 0, _numbersSize.x, _numbersSize.y), Localization.Text("tournament-header-points"), _textMiddleStyle);
	}
	
	private void DrawTeam(TournamentTeam team, int position) {
		// Human teams are drawn in red, all others in white.
		if( team.playerType == TournamentTeam.Type.Human ) {
			_textLeftStyle.normal.textColor = Color.red;
			_textMiddleStyle.normal.textColor = Color.red;
		}
		else {
			_textLeftStyle.normal.textColor = Color.white;
			_textMiddleStyle.normal.textColor = Color.white;
		}
		
		// Rank is the list position plus one; the list is drawn in its stored order.
		GUI.Label(new Rect(0, 0, _numbersSize.x, _numbersSize.y), position.ToString(), _textLeftStyle);
		
		float currentX = _numbersSize.x;
		GUI.Label(new Rect(currentX, 0, _teamNameSize.x, _teamNameSize.y), team.teamShortName, _textLeftStyle);
		currentX += _teamNameSize.x;
		GUI.Label(new Rect(currentX, 0, _numbersSize.x, _numbersSize.y), team.totalMatches.ToString(), _textMiddleStyle);
		currentX += _numbersSize.x;
		GUI.Label(new Rect(currentX, 0, _numbersSize.x, _numbersSize.y), team.totalWins.ToString(), _textMiddleStyle);
		currentX += _numbersSize.x;
		GUI.Label(new Rect(currentX, 0, _numbersSize.x, _numbersSize.y), team.totalDraws.ToString(), _textMiddleStyle);
		currentX += _numbersSize.x;
		GUI.Label(new Rect(currentX, 0, _numbersSize.x, _numbersSize.y), team.totalLosses.ToString(), _textMiddleStyle);
		currentX += _numbersSize.x;
		GUI.Label(new Rect(currentX, 0, _numbersSize.x, _numbersSize.y), team.totalGoalScore.ToString(), _textMiddleStyle);
		currentX += _numbersSize.x;
		GUI.Label(new Rect(currentX, 0, _numbersSize.x, _numbersSize.y), team.points.ToString(), _textMiddleStyle);
	}
	
	private Color GetAlpha(Color color) {
		// Multiplies the colour's own alpha by the window's fade.
		return new Color(color.r, color.g, color.b, alpha * color.a);
	}
	
	public void Show() {
		enabled = true;
		_acceptButton.enabled = true;
		_backButton.enabled = true;
		_header.enabled = true;
		// Fading in starts from whatever alpha is current.
		_state = State.Showing;
	}
	
	public void Hide() {
		_state = State.Hiding;
		enabled = false;
		_acceptButton.enabled = false;
		_backButton.enabled = false;
		_header.enabled = false;
	}
	
	private void Accept(object sender, EventArgs args) {
		Hide();
		// After the last round the finish window is shown instead of another match.
		if (!TournamentInfo.isLastRound) {
			MasterController.GoToNextTournamentMatch();
		} else {
			MasterController.ShowTournamentFinishWindow();
		}
	}
	
	private void CloseTournament(object sender, EventArgs args) {
		Hide();
		MasterController.MainMenu();
	}
	
	private void BeginDrag() {
		_dragStartPosition = Input.mousePosition;
		_dragStartScroll = _scrollPosition;
		_dragging = true;
	}
	
	private void EndDrag() {
		if( _dragging ) {
			_dragging = false;
		}
	}
	
	private void FixedUpdate() {
		if( _dragging ) {
			// Mouse movement since the drag began; moving up 40 pixels gives -40, so the target
			// scroll is 40 further down and the content follows the mouse.
			float y = _dragStartPosition.y - Input.mousePosition.y;
			
			_targetScrollPosition = _dragStartScroll - (Vector2.up * y);
		}
		
		// While the mouse is held without a drag, such as on the scrollbar, the target tracks the
		// current position so the smoothing does not pull it back.
		if( Input.GetMouseButton(0) && !_dragging ) {
			_targetScrollPosition = _scrollPosition;
		}
		else {
			// Each fixed step closes dragLerp of the remaining gap; 0.2 closes a fifth.
			_scrollPosition = Vector2.Lerp(_scrollPosition, _targetScrollPosition, dragLerp);
		}
	}
}
