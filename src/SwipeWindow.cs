/*
 * Shows a fading help window whose pages, one per image, each hold a scaled picture, a localized
 * caption and optional finger textures, swiped sideways with a dot row marking the current page.
 * Start builds the header and accept button from one prefab and begins hidden. Show opens the
 * window, and Hide fades it until Update turns off the buttons and the component. Update lays out
 * the rects and starts drags, FixedUpdate eases the scroll toward the pointer or a snapped page,
 * EndDrag chooses that page, and OnGUI draws from this state. Accept fades the window and returns
 * to the main menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finger positions for one help page, in pixels relative to that page's image; the first entry
/// places the right finger texture and the second the left.
/// </summary>
[Serializable]
public class HelpFinger {
	public List< Vector2 >							positions;
} 

public class SwipeWindow : MonoBehaviour {
	private enum State {
		Hiding,
		Showing
	}

	// Context
	public string									localizationKey;

	/// <summary>
	/// One page per image; its index also picks the finger entry and the caption key.
	/// </summary>
	public List< Texture2D >						images;

	// Widgets
	public WindowButton								buttonPrefab;

	// Style
	public Texture2D								whitePixel;

	public Texture2D								dot;
	public Texture2D								dotSelected;

	public Color									backgroundColor;

	public Font										font;
	public Color									textColor;

	public Vector2									size;
	public RectOffset								scrollMargin;
	public RectOffset								padding;

	public float									dotAreaHeight;
	public float									dotSize;
	public float									dotSpace;

	public float									alpha;
	public float									fadeSpeed;

	// Dragging
	public GUISkin									skin;
	public float 									dragLerp;
	/// <summary>
	/// Horizontal pixels moved in the last frame before release that count as a flick instead of a
	/// snap to the nearer page.
	/// </summary>
	public float 									swipeTolerance;

	public Texture2D								leftFingerTex;
	public Texture2D								rightFingerTex;

	/// <summary>
	/// Read at each page's index, so when non-empty it needs an entry for every image.
	/// </summary>
	public List< HelpFinger >						finger;

	private WindowButton							_acceptButton;
	private WindowButton							_header;

	private GUIStyle								_textStyle;

	private Rect									_backgroundRect;
	private Rect									_contextRect;
	private Rect									_dragRect;

	private Vector2									_scrollPosition;
	private float									_scroolWidth;

	private bool									_dragging;
	private Vector2									_dragStartPosition;

	private Vector2									_dragStartScroll;
	private Vector2									_targetScrollPosition;

	// Swipe
	private Vector2									_size;

	private Vector3									_lastPosition;
	/// <summary>
	/// Pointer movement over the last dragged frame, read by EndDrag.
	/// </summary>
	private Vector3									_deltaDrag;

	private Rect									_dotArea;
	private int 									_index;

	// Variables
	private State									_state;

	private void Start() {
		_header = Instantiate( buttonPrefab ) as WindowButton;
		// Title key is "window-" plus localizationKey plus "-title".
		_header.name = Localization.Text( string.Format( "window-{0}-title", localizationKey ) );
		_header.clickable = false;
		_header.transform.parent = transform;

		_acceptButton = Instantiate( buttonPrefab ) as WindowButton;
		_acceptButton.name = Localization.Text( "button-okay" );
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
		_scroolWidth = skin.verticalScrollbar.fixedWidth + skin.verticalScrollbar.margin.left + skin.verticalScrollbar.margin.right;

		_size = size;

		// Starting hidden makes the window fade from its inspector alpha and disable itself until
		// Show.
		Hide();
	}

	private void Update() {
		// Clamped to the screen each frame from the inspector size kept in _size; the header sits
		// at the top, accept at the bottom, and the background fills between them.
		size.x = Mathf.Min( Screen.width, _size.x );
		size.y = Mathf.Min( Screen.height, _size.y );

		_header.size.x = size.x;
		_header.position = new Vector2( (Screen.width - size.x) / 2f, (Screen.height - size.y) / 2f );

		_backgroundRect = new Rect( (Screen.width - size.x) / 2f, (Screen.height - size.y) / 2f + _header.size.y, size.x, size.y - _header.size.y - _acceptButton.size.y );

		_acceptButton.size.x = size.x;
		_acceptButton.position = new Vector2( (Screen.width - size.x) / 2f, (Screen.height + size.y) / 2f - _acceptButton.size.y );

		_contextRect = new Rect( _backgroundRect.x + scrollMargin.left, _backgroundRect.y + scrollMargin.top, _backgroundRect.width - scrollMargin.left - scrollMargin.right, _backgroundRect.height - scrollMargin.top - scrollMargin.bottom - dotAreaHeight );
		// Trimmed by the scrollbar width so pressing the scrollbar doesn't start a page drag.
		_dragRect = new Rect( _contextRect.x, _contextRect.y, _contextRect.width - _scroolWidth, _contextRect.height );

		_dotArea = new Rect( _contextRect.x, _contextRect.y + _contextRect.height, _contextRect.width, dotAreaHeight );

		_header.alpha = alpha;
		_acceptButton.alpha = alpha;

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
				// Turning off the buttons and this component stops Update and OnGUI until Show.
				if( alpha <= 0f ) {
					alpha = 0f;
					_header.enabled = false;
					_acceptButton.enabled = false;
					enabled = false;
				} else {
					alpha -= Time.deltaTime * fadeSpeed;
				}
			}
			
			break;
		}
		// Runs before _deltaDrag is refreshed, so EndDrag sees the previous frame's movement.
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
					// Columns are exactly _contextRect.width wide, so a scroll x of k times that
					// width shows page k.
					GUILayout.BeginVertical( GUILayout.Width(_contextRect.width) );
						float width = _contextRect.width - skin.box.margin.left - skin.box.margin.right;
						// Scaled to the column width keeping its aspect: a 512x256 image in a 380
						// pixel column is 190 high.
						GUILayout.Box( images[i], GUILayout.Width(width), GUILayout.Height(images[i].height * width / images[i].width) );
						// Caption key is "window-" plus localizationKey plus "-text-" plus the
						// page index.
						GUILayout.Label( Localization.Text(string.Format( "window-{0}-text-{1}", localizationKey, i )), _textStyle );
						// The group starts at i times the column width, the top of page i, and is
						// as large as the image, so finger positions are relative to that image.
						GUI.BeginGroup( new Rect( (width + skin.box.margin.left + skin.box.margin.right)*i, 0, width, images[i].height * width / images[i].width ));
					if( finger != null && finger.Count >= 1 ) {
						for( int j = 0; j < finger[ i ].positions.Count; j++ ) {
							Vector2 pos = finger[ i ].positions[ j ];
							
							// Only the first two positions draw, right finger then left; a missing
							// texture skips its finger.
							if(rightFingerTex != null && j == 0) {
								GUI.DrawTexture( new Rect( pos.x,pos.y,rightFingerTex.width, rightFingerTex.height ), rightFingerTex );
							} else if(leftFingerTex != null && j == 1) {
								GUI.DrawTexture( new Rect( pos.x,pos.y,leftFingerTex.width, leftFingerTex.height ), leftFingerTex );
							}
						}
						
					}
					GUI.EndGroup();
					GUILayout.EndVertical();



				}
				GUILayout.EndHorizontal();
			}
			GUILayout.EndScrollView();
		}
		GUILayout.EndArea();
		
		GUILayout.BeginArea( _dotArea );
		GUILayout.BeginHorizontal();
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
		
		// GUI.color is global, so the tint is reset for later GUI drawing.
		GUI.color = Color.white;
	}
	
	private Color GetAlpha( Color color ) {
		return new Color( color.r, color.g, color.b, alpha * color.a );
	}
	
	public void Show() {
		enabled = true;
		_acceptButton.enabled = true;
		_header.enabled = true;
		_state = State.Showing;
	}
	
	public void Hide() {
		_state = State.Hiding;
	}
	
	private void Accept( System.Object sender, EventArgs args ) {
		Hide();
		MasterController.MainMenu();
	}
	
	private void BeginDrag() {
		_dragStartPosition = Input.mousePosition;
		_lastPosition = Input.mousePosition;
		_dragStartScroll = _scrollPosition;
		
		_dragging = true;
	}

	private void EndDrag() {
		if( _dragging ) {
			_dragging = false;
			// Floors the page position, then a flick right keeps it, a flick left moves on one,
			// and a slow release rounds: with 400 pixel pages, scroll x 620 is 1.55, floored to 1
			// and rounded to 2.
			_index = (int)(_scrollPosition.x / _contextRect.width);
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
			
			// Caps at the last page; with no images _index becomes -1.
			if( _index > images.Count - 1 ) {
				_index = images.Count - 1;
			}
			_targetScrollPosition = new Vector2( _index * _contextRect.width, _targetScrollPosition.y );
		}
	}

	private void FixedUpdate() {
		if( _dragging ) {
			// Content tracks the pointer: scroll x grows as it moves left, and scroll y grows as
			// it moves up, since screen and GUI y run opposite ways.
			_targetScrollPosition = _dragStartScroll - Vector2.up * (_dragStartPosition.y - Input.mousePosition.y) + Vector2.right * (_dragStartPosition.x - Input.mousePosition.x);
		}
		// A press that began outside _dragRect, such as on the scrollbar, makes the target follow
		// the scroll view; otherwise scroll eases toward the target by dragLerp per step.
		if( Input.GetMouseButton( 0 ) && !_dragging ) {
			_targetScrollPosition = _scrollPosition;
		} else {
			_scrollPosition = Vector2.Lerp( _scrollPosition, _targetScrollPosition, dragLerp );
		}
	}
}
