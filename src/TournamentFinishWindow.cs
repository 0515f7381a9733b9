/*
 * Shows the final tournament standings in a fading window: a header, a scrollable panel with a
 * trophy beside the top three teams, and an okay button that returns to the main menu. Show takes
 * a snapshot of TournamentInfo's team list and the player's final entry. OnGUI draws the first
 * three entries and, when the player finished lower, adds a highlighted row below them. Update
 * fits the window to the screen, steps the fade and starts a drag on a press inside the list.
 * FixedUpdate eases the scroll toward the dragged target, and a mouse release ends the drag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TournamentFinishWindow : MonoBehaviour {
    
    /// <summary>
    /// DrawTeam indexes the snapshot up to this count, so the list needs at least three teams.
    /// </summary>
    private const int teamsDisplayed = 3;

    private enum State {
        Hiding,
        Showing
    }
    
    public string localizationKey;
    
    public List<Texture2D> images;
	
	public WindowButton buttonPrefab;
	
	public Texture2D whitePixel;
	public Color backgroundColor;
	
	public Font font;
	public Color textColor;
	
    /// <summary>
    /// Rewritten every frame as the screen-clamped copy of _size, the inspector value saved in
    /// Start.
    /// </summary>
    public Vector2 size;
    
    public RectOffset scrollMargin;
    public RectOffset padding;
	
	public float alpha;
	public float fadeSpeed;
	
	public GUISkin skin;
	
	public float dragLerp;

    private State _state;
	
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
	/// <summary>
	/// FixedUpdate eases _scrollPosition toward this value.
	/// </summary>
	private Vector2 _targetScrollPosition;

    private Vector2 _size;

    private List<TournamentTeam> tourTeams;
    private PlayerEndTourContainer playerTourContainer;
    public int positionWidth;	

	
	private void Start () {
		_header = Instantiate(buttonPrefab) as WindowButton;
		_header.name = Localization.Text(string.Format("window-tournament-{0}",localizationKey));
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
		
		// Scrollbar width plus its left and right margins, reserved so the drag area and content
		// leave room for the bar.
		_scroolWidth = skin.verticalScrollbar.fixedWidth + skin.verticalScrollbar.margin.left + skin.verticalScrollbar.margin.right;
		
		_size = size;
        
        // Rows start two trophy widths in, clear of the trophy drawn half a trophy width from the
        // left.
        _teamOffset = new Vector2(trophy.width*2, trophy.height);

		Hide();
	}

    private Vector2 _teamDimensions; //individual item dimensions
    private Vector2 _teamOffset; //grid's offset
    private void Update () {
        // With a 1024x768 screen and _size 1200x600, the window becomes 1024x600.
        size.x = Mathf.Min(Screen.width, _size.x);
        size.y = Mathf.Min(Screen.height, _size.y);
        
        _header.size.x = size.x;
		_header.position = new Vector2((Screen.width - size.x)/2, (Screen.height - size.y)/2);
        
        _backgroundRect = new Rect((Screen.width - size.x)/2, (Screen.height - size.y)/2 + _header.size.y, size.x, size.y - _header.size.y - _acceptButton.size.y);
		
		_acceptButton.size.x = size.x;
		_acceptButton.position = new Vector2((Screen.width - size.x)/2, (Screen.height + size.y)/2 - _acceptButton.size.y);

		_contextRect = new Rect(_backgroundRect.x + scrollMargin.left, _backgroundRect.y + scrollMargin.top, _backgroundRect.width - scrollMargin.left - scrollMargin.right, _backgroundRect.height - scrollMargin.top - scrollMargin.bottom);
        
        // Team rows are 60 pixels tall and as wide as the panel minus the trophy column.
        _teamDimensions = new Vector2(_contextRect.width - _teamOffset.x, 60);
		
		// Leaves out the scrollbar strip, so pressing the scrollbar does not start a drag.
		_dragRect = new Rect(_contextRect.x, _contextRect.y, _contextRect.width - _scroolWidth, _contextRect.height);
		
		_header.alpha = alpha;
		_acceptButton.alpha = alpha;
        
        switch (_state) {
            case State.Showing:
                if (alpha >= 1f) {
                    alpha = 1f;
                }
                else {
                    alpha += Time.deltaTime * fadeSpeed;
                }
                if (Input.GetMouseButtonDown(0)) {
                    // Input.mousePosition counts y from the bottom and GUI rects count from the
                    // top, so y is flipped.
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
        
        // Checked outside the state switch, so a release also ends a drag that was running when
        // hiding began.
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
        // The rows scroll as dragged; the player's own row ends 5.5 rows down.
        _scrollPosition = GUI.BeginScrollView(new Rect(0, 0, _contextRect.width, _contextRect.height), _scrollPosition,
            new Rect(0, 0, _contextRect.width - _scroolWidth, _teamDimensions.y * 5.5f), false, true);
        
        // Centred vertically in the first team row, which starts at y = 60.
        GUI.DrawTexture(new Rect(trophy.width * .5f, _teamDimensions.y + (_teamDimensions.y-trophy.height)/2f, trophy.width, trophy.height), trophy);

        for (int i = 0; i < teamsDisplayed; i++) {
            // Row i starts at (i+1) row heights, so the teams sit at y 60, 120 and 180 and the top
            // row stays empty.
            GUI.BeginGroup(new Rect(_teamOffset.x, _teamDimensions.y*(i+1), _teamDimensions.x, _teamDimensions.y));
            DrawTeam(i);
            GUI.EndGroup();
        }
        if (playerTourContainer != null && playerTourContainer.position > teamsDisplayed) { //The player did not place within the top 3
            // The half-row offset leaves a gap after the third team. With 60-pixel rows this row
            // spans y 270 to 330.
            GUI.BeginGroup(new Rect(_teamOffset.x, _teamDimensions.y*(teamsDisplayed+1.5f), _teamDimensions.x, _teamDimensions.y));
            DrawPlayerTeam();
            GUI.EndGroup();
        }
        GUI.EndScrollView();
        
		GUILayout.EndArea();
		GUI.color = Color.white;
	}
    private void DrawTeam(int i) {
        if (tourTeams != null) {        
            // The shared style is recoloured on every call, so one row's highlight does not carry
            // into the next.
            if (tourTeams[i].playerType == TournamentTeam.Type.Human) { //If the position is that of the player, highlight it
                _textStyle.normal.textColor = playerTextColor;
            } else {
                _textStyle.normal.textColor = textColor;    
            }
            
            GUI.Label( new Rect(0, 0, positionWidth, _teamDimensions.y), (i+1).ToString(), _textStyle); //position
            GUI.Label( new Rect(positionWidth, 0, _teamDimensions.x - positionWidth, _teamDimensions.y), tourTeams[i].teamLongName, _textStyle); //team-name
        }
    }
    public Color playerTextColor;
    public Texture2D trophy;
    private void DrawPlayerTeam() {
        // Shows the recorded position instead of an index, because this row appears only when that
        // position is past the top three.
        _textStyle.normal.textColor = playerTextColor;
        GUI.Label( new Rect(0, 0, positionWidth, _teamDimensions.y), playerTourContainer.position.ToString(), _textStyle); //position
        GUI.Label( new Rect(positionWidth, 0, _teamDimensions.x - positionWidth, _teamDimensions.y), playerTourContainer.teamLongName, _textStyle); //team-name
    }
	
	private Color GetAlpha(Color color) {
		// Multiplies the colour's own alpha by the window alpha. A background with alpha 0.5 at
		// full fade draws at 0.5.
		return new Color(color.r, color.g, color.b, alpha*color.a);
	}
	
	public void Show() {
		enabled = true;
		_acceptButton.enabled = true;
        _header.enabled = true;
        
        // The order shown is fixed at Show time. The new list holds the same team objects.
        tourTeams = new List<TournamentTeam>(TournamentInfo._teams); //copy the list
        playerTourContainer = TournamentInfo.GetPlayerEndContainer();
        
        _state = State.Showing;
	}
	
	public void Hide() {
        // Only the state changes here. Update later fades alpha to 0 and then disables the buttons
        // and this component.
        _state = State.Hiding;
	}
	
	private void Accept(object sender, EventArgs args) {
        Hide();
        MasterController.MainMenu();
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
			// A 50-pixel upward pointer move from scroll 0 gives a target y of 50, so the content
			// follows the pointer.
			_targetScrollPosition = _dragStartScroll - Vector2.up*(_dragStartPosition.y - Input.mousePosition.y);
		}
		
		// A press that did not start a drag pins the target to the current scroll, which stops any
		// easing.
		if (Input.GetMouseButton(0) && !_dragging) {
			_targetScrollPosition = _scrollPosition;
		}
		else {
			// Each step covers the fraction dragLerp of the remaining gap. At 0.2 a 100-pixel gap
			// shrinks to 80, then 64, so scrolling keeps easing after release.
			_scrollPosition = Vector2.Lerp(_scrollPosition, _targetScrollPosition, dragLerp);
		}
	}
}
