/*
 * Modal confirmation window drawn with immediate-mode GUI: a non-clickable header, a scrollable
 * localized text body and two half-width buttons along the bottom. Start clones the three
 * WindowButtons from one prefab and calls Hide, so the window fades out and disables itself until
 * Show is given a JerseyPurchase. Each Update rebuilds the layout from the screen size, steps
 * alpha according to the state and starts a drag on a press inside the text. FixedUpdate eases the
 * scroll toward the drag target. Accept hands the stored team to PurchaseInfoNew and
 * MasterController; Back loads scene 1.
 */
using UnityEngine;

public class ConfirmTeamSelectWindow : MonoBehaviour
{
	private enum State{
		Hiding,
		Showing
	}
	
	public WindowButton buttonPrefab;
	public Texture2D whitePixel;
	public Color backgroundColor;
	public Color purchaseColor;
	public Font font;
	public Color textColor;
	/// <summary>
	/// Overwritten each Update with the requested size clamped to the screen; the requested size
	/// itself is kept in _size.
	/// </summary>
	public Vector2 size;
	public RectOffset scrollMargin;
	public RectOffset padding;
	public float alpha;
	public float fadeSpeed;
	public GUISkin skin;
	public float dragLerp;
	
	private WindowButton _backButton;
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

	/// <summary>
	/// Stored by Show and read by Accept.
	/// </summary>
	private JerseyPurchase selectedTeam;
	
	private State _state;

	void Start () {
		_header = Instantiate(buttonPrefab) as WindowButton;
		_header.name = Localization.Text("window-confirm-title");
		_header.clickable = false;
		_header.transform.parent = transform;
		
		_backButton = Instantiate(buttonPrefab) as WindowButton;
		_backButton.name=Localization.Text("button-no-thanks");
		_backButton.clickable = true;
		_backButton.Clicked += Back;
		_backButton.transform.parent = transform;
		
		_acceptButton = Instantiate(buttonPrefab) as WindowButton;
		_acceptButton.name=Localization.Text("button-okay");
		_acceptButton.clickable= true;
		_acceptButton.Clicked += Accept;
		_acceptButton.transform.parent = transform;

		_acceptButton.defaultColor = purchaseColor;
		
		_textStyle = new GUIStyle();
		_textStyle.alignment = TextAnchor.MiddleLeft;
		_textStyle.padding = padding;
		_textStyle.font = font;
		_textStyle.normal.textColor = textColor;
		_textStyle.wordWrap = true;

		_scrollPosition = Vector2.zero;
		
		// Full width the vertical scrollbar takes, e.g. fixedWidth 16 with margins 2 and 2 gives
		// 20; this strip is cut from the drag area.
		_scroolWidth = skin.verticalScrollbar.fixedWidth+skin.verticalScrollbar.margin.left+skin.verticalScrollbar.margin.right;
		_size = size;
		Hide();
	}
	
	void Update () {
		
		// E.g. a requested 800x600 on a 640x480 screen becomes 640x480, so the window never
		// exceeds the screen.
		size.x = Mathf.Min(Screen.width,_size.x);
		size.y = Mathf.Min(Screen.height,_size.y);
		
		_header.size.x = size.x;
		// Header, body and button row stack inside a window centered on screen.
		_header.position = new Vector2((Screen.width-size.x)/2,(Screen.height-size.y)/2);
		
		// The body fills what the header and button row leave, e.g. height 400 with a 40-pixel
		// header and 40-pixel buttons leaves 320.
		_backgroundRect = new Rect((Screen.width-size.x)/2,(Screen.height-size.y)/2+_header.size.y,size.x,size.y-_header.size.y-_acceptButton.size.y);
		
		_backButton.size.x = size.x/2;
		_backButton.position = new Vector2((Screen.width-size.x)/2,(Screen.height+size.y)/2-_acceptButton.size.y);
		
		_acceptButton.size.x = size.x/2;
		// Back takes the left half of the window and accept the right half, which starts at the
		// screen center.
		_acceptButton.position = new Vector2(Screen.width/2,(Screen.height+size.y)/2-_acceptButton.size.y);
		
		_contextRect = new Rect(_backgroundRect.x+scrollMargin.left,_backgroundRect.y+scrollMargin.top,
			_backgroundRect.width-scrollMargin.left-scrollMargin.right,_backgroundRect.height-scrollMargin.top-scrollMargin.bottom);
		
		// The scrollbar strip on the right is left out, so pressing the bar does not start a
		// content drag.
		_dragRect = new Rect(_contextRect.x,_contextRect.y,_contextRect.width-_scroolWidth,_contextRect.height);
		
		
		// Alpha is handed to the buttons before this frame's fade step, so they trail the
		// background by one frame.
		_header.alpha = alpha;
		_acceptButton.alpha = alpha;
		_backButton.alpha = alpha;
		
		switch (_state){
		case State.Showing:
			if(alpha >= 1){
				alpha = 1;
			}else{
				alpha+=Time.deltaTime*fadeSpeed;
			}
			
			//drag and scroll
			if(Input.GetMouseButtonDown(0)){
				// Input.mousePosition counts y from the bottom while GUI rects count from the top,
				// so y is flipped.
				if(_dragRect.Contains(new Vector2(Input.mousePosition.x,Screen.height-Input.mousePosition.y))){
					BeginDrag();
				}
			}
			
			break;
		case State.Hiding:
			if(alpha <= 0){
				alpha = 0;

				// Once fully faded, the window turns off itself and its buttons; Show turns them
				// back on.
				_header.enabled = false;
				_backButton.enabled= false;
				_acceptButton.enabled= false;
				enabled= false;
			}else{
				alpha-=Time.deltaTime*fadeSpeed;
			}
			
			break;
		}
		
		// A release ends a drag in either state.
		if(Input.GetMouseButtonUp(0)){
			EndDrag();
		}
	}
	
	void OnGUI () {
		GUI.skin = skin;
		GUI.color = GetAlpha(backgroundColor);
		GUI.DrawTexture(_backgroundRect,whitePixel);
		GUI.color = GetAlpha(Color.white);
		
		
		GUILayout.BeginArea(_contextRect);
		
		// BeginScrollView returns the position moved by the scrollbar or wheel; FixedUpdate also
		// writes this field.
		_scrollPosition = GUILayout.BeginScrollView(_scrollPosition);
		GUILayout.Label(Localization.Text("window-confirm-text"),_textStyle);
		GUILayout.EndScrollView();
		GUILayout.EndArea();
		
		// Reset so later GUI drawing is not tinted by the fade.
		GUI.color =Color.white;
	}
	
	
	private Color GetAlpha(Color color){
		return new Color(color.r,color.g,color.b,alpha*color.a);
	}
	
	/// <summary>
	/// Alpha is not reset, so reopening fades in from its current value.
	/// </summary>
	public void Show(JerseyPurchase jp){
		selectedTeam = jp;
		enabled = true;
		_backButton.enabled= true;
		_acceptButton.enabled= true;
		_header.enabled = true;
		_state = State.Showing;
	}
	
	public void Hide(){
		_state = State.Hiding;
	}
	
	private void Accept(System.Object sender, System.EventArgs args){
		PurchaseInfoNew.SelectStartingTeam(selectedTeam);
			
		MasterController.SelectStartingTeam();
		
		Hide();
	}
	
	private void Back(System.Object sender, System.EventArgs args){
		
		Hide();
		
		Application.LoadLevel(1);
	}
	
	private void BeginDrag(){
		_dragStartPosition = Input.mousePosition;
		_dragStartScroll = _scrollPosition;
		_dragging = true;
	}
	
	private void EndDrag(){
		
		if(_dragging){
			_dragging =false;
		}
	}
	
	//physics timestep
	void FixedUpdate(){
		
		//drag and scroll
		if(_dragging){
			// The content follows the pointer: a start scroll y of 100 and a rise of 50 pixels
			// give a target y of 150.
			_targetScrollPosition = _dragStartScroll-Vector2.up*(_dragStartPosition.y - Input.mousePosition.y);
		}
		
		// A press that did not start a drag, such as on the scrollbar, pins the target to the
		// current scroll so easing does not fight it. Otherwise the scroll closes dragLerp of the
		// gap each physics step; e.g. 0.2 covers a fifth.
		if(Input.GetMouseButton(0) && !_dragging){
			
			_targetScrollPosition = _scrollPosition;
		}else{
			_scrollPosition = Vector2.Lerp(_scrollPosition,_targetScrollPosition,dragLerp);
		}
	}
}
