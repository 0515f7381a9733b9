/*
 * Shows a fading, centred window where the user swipes sideways through team pages, each a
 * localized team name above a logo, and picks a team whose home jersey is stored for player one or
 * two. Start builds the header, switch-player, accept and back buttons from one prefab and begins
 * hidden. Show opens the window, and Hide fades it until Update turns off the buttons and the
 * component. Update lays out the rects each frame and starts drags, FixedUpdate eases the scroll
 * toward the pointer or a snapped page, and EndDrag picks that page into _index. OnGUI draws from
 * these rects and _index, and Accept reads _index and _playerCounter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SwipePurchaseWindow : MonoBehaviour {
	private enum State {
		Hiding,
		Showing
	}

	// Context
	public string									localizationKey;

	/// <summary>
	/// One swipe page per image; OnGUI and the page clamp in EndDrag both count pages from this
	/// list.
	/// </summary>
	public List< Texture2D >						images;

	/// <summary>
	/// Read at the same index as images, so it needs at least as many entries; the entry at _index
	/// is the team Accept stores.
	/// </summary>
	public List<TeamJersey>							teamNames;

	// Widgets
	public WindowButton								buttonPrefab;

	// Style
	public Texture2D								whitePixel;

	public Texture2D								dot;
	public Texture2D								dotSelected;
	public Texture2D								redDotSelected;

	public Color									backgroundColor;

	public Font										font;
	public Color									textColor;

	/// <summary>
	/// Update overwrites this each frame with the screen-clamped size plus the switch button's
	/// height, so the inspector value is kept in _size at Start.
	/// </summary>
	public Vector2									size;
	public RectOffset								scrollMargin;
	public RectOffset								padding;

	public float									dotAreaHeight;
	public float									dotSize;
	public float									dotSpace;

	/// <summary>
	/// Current opacity in 0..1, shared by the background, pages, dots and all four buttons;
	/// fadeSpeed is its change per second.
	/// </summary>
	public float									alpha;
	public float									fadeSpeed;

	// Dragging
	public GUISkin									skin;
	/// <summary>
	/// Fraction of the remaining gap closed each FixedUpdate; with 0.2 a 100 pixel gap becomes 80
	/// after one step.
	/// </summary>
	public float 									dragLerp;
	/// <summary>
	/// Pixels of horizontal pointer movement in the last frame before release that count as a flick
	/// instead of a snap to the nearer page.
	/// </summary>
	public float 									swipeTolerance;

	private WindowButton							_switchPlayerButton;
	private WindowButton							_backButton;
	private WindowButton							_acceptButton;
	private WindowButton							_header;

	private GUIStyle								_textStyle;
	private GUIStyle								_logoStyle;

	private Rect									_backgroundRect;
	private Rect									_contextRect;
	private Rect									_dragRect;

	private Vector2									_scrollPosition;
	/// <summary>
	/// Scrollbar width plus its margins, cut from the right of _dragRect so pressing the scrollbar
	/// doesn't start a page drag.
	/// </summary>
	private float									_scroolWidth;

	private bool									_dragging;
	private Vector2									_dragStartPosition;

	private Vector2									_dragStartScroll;
	private Vector2									_targetScrollPosition;

	// Swipe
	private Vector2									_size;

	private Vector3									_lastPosition;
	/// <summary>
	/// Pointer movement over the last dragged frame; EndDrag reads its x to tell a flick from a
	/// slow release.
	/// </summary>
	private Vector3									_deltaDrag;

	private Rect									_dotArea;
	/// <summary>
	/// Selected page, which drives the highlighted dot and the team Accept takes.
	/// </summary>
	private int 									_index;

	/// <summary>
	/// 0 for player one, 1 for player two; SwitchPlayer toggles it and Show resets it to 0.
	/// </summary>
	private int 									_playerCounter;
	// Variables
	private TeamSelectState							_teamSelectState;
	private State									_state;

	/// <summary>
	/// Jersey of the player currently being chosen, mapping 0 to player one and 1 to player two.
	/// </summary>
	private TeamJersey getPlayerSelectedTeam { get { return (_playerCounter == 0 ? PurchaseInfoNew.getPlayerOneTeamJersey.teamJersey : PurchaseInfoNew.getPlayerTwoTeamJersey.teamJersey); }
   }

	private void Start() {

		_playerCounter = 0;

		_header = Instantiate( buttonPrefab ) as WindowButton;
		// Header text is the localization of localizationKey with the player number appended,
		// formatted with that player's short team name; Show and SwitchPlayer rebuild it the same
		// way.
		_header.name = String.Format(Localization.Text(this.localizationKey + _playerCounter.ToString()) , (PurchaseInfoNew.getPlayerOneTeamJersey.getLocalizedShortTeamName));
		_header.clickable = false;
		_header.transform.parent = transform;

		_switchPlayerButton = Instantiate( buttonPrefab ) as WindowButton;
		_switchPlayerButton.name = Localization.Text( "playerOneOrTwo" );
		_switchPlayerButton.clickable = true;
		_switchPlayerButton.Clicked += SwitchPlayer;
		_switchPlayerButton.transform.parent = transform;
		_switchPlayerButton.drawSeparator = true;

		_acceptButton = Instantiate( buttonPrefab ) as WindowButton;
		_acceptButton.name = Localization.Text( "button-okay" );
		_acceptButton.clickable = true;
		_acceptButton.Clicked += Accept;
		_acceptButton.transform.parent = transform;
		_acceptButton.drawSeparator = true;

		_backButton = Instantiate( buttonPrefab ) as WindowButton;
		_backButton.name = Localization.Text( "button-back" );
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
		_scroolWidth = skin.verticalScrollbar.fixedWidth + skin.verticalScrollbar.margin.left + skin.verticalScrollbar.margin.right;

		_size = size;

		// Starting in the hiding state makes Update fade from the inspector alpha to zero and then
		// disable the window until Show.
		Hide();
	}

	private void Update() {
		float switchPlayerH = 0;
		// The switch button counts toward layout only while enabled, which Show sets for
		// multiplayer; it sits three button heights above the bottom, accept two and back one, so
		// the buttons are taken as equally tall.
		if(_switchPlayerButton.enabled) {
			switchPlayerH = _switchPlayerButton.size.y;
			_switchPlayerButton.size.x = size.x;
			_switchPlayerButton.position = new Vector2( (Screen.width - size.x) / 2f, (Screen.height + size.y) / 2f - _switchPlayerButton.size.y * 3 );
		}

		size.x = Mathf.Min( Screen.width, _size.x );
		size.y = Mathf.Min( Screen.height, _size.y );
		// The switch button's height grows the window instead of shrinking the page area, since
		// _backgroundRect subtracts it again. Example: screen 1024x768, _size 800x600, 50 pixel
		// buttons give size 800x650, header at y 59, background from y 109 with height 450, switch
		// at 559, accept at 609 and back at 659.
		size.y += switchPlayerH;

		_header.size.x = size.x;
		_header.position = new Vector2( (Screen.width - size.x) / 2f, (Screen.height - size.y) / 2f );

		_backgroundRect = new Rect( (Screen.width - size.x) / 2f, (Screen.height - size.y) / 2f + _header.size.y, size.x, size.y - _header.size.y - _acceptButton.size.y - _backButton.size.y - switchPlayerH );

		_acceptButton.size.x = size.x;
		_acceptButton.position = new Vector2( (Screen.width - size.x) / 2f, (Screen.height + size.y) / 2f - _acceptButton.size.y * 2f );

		_backButton.size.x = size.x;
		_backButton.position = new Vector2( (Screen.width - size.x) / 2f, (Screen.height + size.y) / 2f - _backButton.size.y );

		// Page area sits inside scrollMargin and leaves dotAreaHeight free below it, which
		// _dotArea then takes.
		_contextRect = new Rect( _backgroundRect.x + scrollMargin.left, _backgroundRect.y + scrollMargin.top, _backgroundRect.width - scrollMargin.left - scrollMargin.right, _backgroundRect.height - scrollMargin.top - scrollMargin.bottom - dotAreaHeight );
		_dragRect = new Rect( _contextRect.x, _contextRect.y, _contextRect.width - _scroolWidth, _contextRect.height );

		_dotArea = new Rect( _contextRect.x, _contextRect.y + _contextRect.height, _contextRect.width, dotAreaHeight );

		_header.alpha = alpha;
		_switchPlayerButton.alpha = alpha;
		_acceptButton.alpha = alpha;
		_backButton.alpha = alpha;

		switch( _state ) {
			case State.Showing: {
				if( alpha >= 1f ) {
					alpha = 1f;
				} else {
					alpha += Time.deltaTime * fadeSpeed;
				}

				// Drag pane
				if( Input.GetMouseButtonDown( 0 ) ) {
					// Mouse y is flipped because Input measures from the bottom of the screen and
					// GUI from the top.
					if( _dragRect.Contains( new Vector2( Input.mousePosition.x, Screen.height - Input.mousePosition.y ) ) ) {
						BeginDrag();
					}
				}
			}

			break;

			case State.Hiding: {
				if( alpha <= 0f ) {
					alpha = 0f;
					// Turning off the buttons and this component stops Update and OnGUI until Show
					// enables them again.
					_header.enabled = false;
					_acceptButton.enabled = false;
					_backButton.enabled = false;
					_switchPlayerButton.enabled = false;
					enabled = false;
				} else {
					alpha -= Time.deltaTime * fadeSpeed;
				}
			}

			break;
		}

		// Checked in either state, and before _deltaDrag is refreshed, so EndDrag sees the
		// previous frame's movement.
		if( Input.GetMouseButtonUp( 0 ) ) {
			EndDrag();
		}

		if( _dragging ) {
			_deltaDrag = Input.mousePosition - _lastPosition;
			_lastPosition = Input.mousePosition;
		}
	}

	private void OnGUI() {
		GUI.skin = skin;
		GUI.color = GetAlpha( backgroundColor );
		GUI.DrawTexture( _backgroundRect, whitePixel );

		GUI.color = GetAlpha( Color.white );
		GUILayout.BeginArea( _contextRect );
		{
			_scrollPosition = GUILayout.BeginScrollView( _scrollPosition );
			{
				GUILayout.BeginHorizontal();
				for( int i = 0; i < images.Count; i++ ) {
					// Each column is exactly _contextRect.width wide, so a scroll x of k times
					// that width shows page k; EndDrag and FixedUpdate rely on this.
					GUILayout.BeginVertical( GUILayout.Width(_contextRect.width) );
                        // Key is "team-name-" plus the lowercased team name.
                        GUILayout.Label(Localization.Text(string.Format("team-name-{0}", teamNames[i].ToString().ToLower())), _textStyle);
						float width = _contextRect.width - skin.box.margin.left - skin.box.margin.right;
						// The logo keeps its pixel height and is centred across the width inside
						// the box margins.
						GUILayout.Label( images[i], _logoStyle, GUILayout.Width(width), GUILayout.Height(images[i].height) );                     
					GUILayout.EndVertical();
				}
				GUILayout.EndHorizontal();
			}
			GUILayout.EndScrollView();
		}
		GUILayout.EndArea();

		GUILayout.BeginArea( _dotArea );
		GUILayout.BeginHorizontal();
		// Flexible space on both sides centres the row of dots.
		GUILayout.FlexibleSpace();
		for( int i = 0; i < images.Count; i++ ) {
			if( i > 0 ) {
				GUILayout.Space( dotSpace );
			}
			GUI.DrawTexture( GUILayoutUtility.GetRect( dotSize, dotSize, GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false) ), (i == _index ? dotSelected : dot) );
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();

		// GUI.color is global, so the faded tint is reset for later GUI drawing.
		GUI.color = Color.white;
	}

	/// <summary>
	/// Only alpha is scaled by the fade: a colour with alpha 0.5 at window alpha 0.5 is drawn at
	/// 0.25.
	/// </summary>
	private Color GetAlpha( Color color ) {
		return new Color( color.r, color.g, color.b, alpha * color.a );
	}

	/// <summary>
	/// Always opens for player one, with the switch button enabled only for multiplayer; it uses
	/// the buttons created in Start.
	/// </summary>
	public void Show( TeamSelectState teamSelectState ) {
		_playerCounter = 0;  
		string teamName = _playerCounter == 0 ? PurchaseInfoNew.getPlayerOneTeamJersey.getLocalizedShortTeamName : PurchaseInfoNew.getPlayerTwoTeamJersey.getLocalizedShortTeamName;

		_header.name = String.Format(Localization.Text(this.localizationKey + _playerCounter.ToString()) , teamName);

		_teamSelectState = teamSelectState;
		_switchPlayerButton.enabled = teamSelectState == TeamSelectState.MultiPlayer;

		enabled = true;
		_acceptButton.enabled = true;
		_backButton.enabled = true;
		_header.enabled = true;
		_state = State.Showing;
	}

	public void Hide() {
		_state = State.Hiding;
	}

	/// <summary>
	/// Shows the team menu for the selected team first, then stores that team's home jersey for the
	/// current player, refreshes player colours and fades out.
	/// </summary>
	private void Accept( System.Object sender, EventArgs args ) { 
		MasterController.ShowTeamMenu(teamNames[_index], _teamSelectState, (SelectedPlayer)_playerCounter);
		JerseyPurchase purchase = new JerseyPurchase(teamNames[_index], TeamState.Home);
		switch((SelectedPlayer)_playerCounter) {
		case SelectedPlayer.Player1:
			PurchaseInfoNew.SetPlayerOneJersey(purchase);
			break;
		case SelectedPlayer.Player2:
			PurchaseInfoNew.SetPlayerTwoJersey(purchase);
			break;
		}

		MasterController.SetPlayerColors();

		Hide();
	}

	private void Back( System.Object sender, EventArgs args ) {
		Hide();
		MasterController.MainMenu();
		MasterController.GoBackFromTeamSelect(_teamSelectState);
	}
     
	/// <summary>
	/// Toggles 0 and 1, then rebuilds the header from localizationKey plus the new number and that
	/// player's short team name.
	/// </summary>
	private void SwitchPlayer(System.Object sender, EventArgs args) {
		_playerCounter ++;
		_playerCounter = _playerCounter % 2;
		string teamName = _playerCounter == 0 ? PurchaseInfoNew.getPlayerOneTeamJersey.getLocalizedShortTeamName : PurchaseInfoNew.getPlayerTwoTeamJersey.getLocalizedShortTeamName;
		_header.name = String.Format(Localization.Text(this.localizationKey + _playerCounter.ToString()) , teamName);
	}

	/// <summary>
	/// FixedUpdate measures the drag from the pointer and scroll recorded here.
	/// </summary>
	private void BeginDrag() {
		_dragStartPosition = Input.mousePosition;
		_lastPosition = Input.mousePosition;
		_dragStartScroll = _scrollPosition;

		_dragging = true;
	}

	private void EndDrag() {
		if( _dragging ) {
			_dragging = false;
			// Floor of the page position; with 400 pixel pages and scroll x 620, 1.55 gives _index
			// 1.
			_index = (int)(_scrollPosition.x / _contextRect.width);
			// A flick right keeps the floored page, a flick left moves on one, and a slow release
			// snaps to the nearer page: 1.55 has fraction 0.55, so _index becomes 2.
			if( _deltaDrag.x > swipeTolerance ) {
				// Swipe left
			} else if( _deltaDrag.x < -swipeTolerance ) {
				// Swipe right
				_index ++;
			} else {
				if( _scrollPosition.x / _contextRect.width - _index > 0.5f ) {
					_index ++;
				}
			}

			// Caps at the last page; with no images this sets _index to -1.
			if( _index > images.Count - 1 ) {
				_index = images.Count - 1;
			}
			// Only x snaps; y keeps the current target.
			_targetScrollPosition = new Vector2( _index * _contextRect.width, _targetScrollPosition.y );
		}
	}

	private void FixedUpdate() {
		if( _dragging ) {
			// Content follows the pointer: moving left by 30 pixels raises scroll x by 30, and
			// moving up raises scroll y because screen y grows upward while GUI scroll y grows
			// downward.
			_targetScrollPosition = _dragStartScroll - Vector2.up * (_dragStartPosition.y - Input.mousePosition.y) + Vector2.right * (_dragStartPosition.x - Input.mousePosition.x);
		}

		// A press held without a drag, such as on the scrollbar, makes the target follow the
		// scroll view so easing doesn't pull against it; otherwise scroll eases toward the target.
		if( Input.GetMouseButton( 0 ) && !_dragging ) {
			_targetScrollPosition = _scrollPosition;
		} else {
			_scrollPosition = Vector2.Lerp( _scrollPosition, _targetScrollPosition, dragLerp );
		}
	}
}
