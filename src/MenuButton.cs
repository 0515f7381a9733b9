using UnityEngine;
using System.Collections.Generic;
using Flickball;

/// <summary>
/// One node of a hierarchical immediate-mode menu that draws itself while its parent is not
/// collapsed. Update drives a four-state machine that moves expandProgress between 0 and 1. The
/// state setter runs side effects on entering a state: Expanding collapses open siblings and sets
/// menu.targetOffset, Expanded calls menu.ActivateFunction, and Collapsing may restore the parent's
/// offset. Positions are recomputed each Update from the parent's position and expandProgress, so
/// children slide out right and then down. A button with no parent is pushed to expand.
/// </summary>
public class MenuButton : MonoBehaviour {


	public Vector2 size;
	public Font font;
	public Texture2D background;
	public Color fontColor;
	public Color defaultColor;
	public Color backColor;
	public Color selectedColor;
	public Color selectionColor;
	public Color rootColor;
	public float padding;
	public Texture2D seperatorBackground;
	public Color seperatorColor;
	public float seperatorHeight;
	public float collapseSpeed;
	public float expandSpeed;

	[HideInInspector]
	public Menu menu;
	[HideInInspector]
	public MenuButton parent;
	[HideInInspector]
	public List<MenuButton> children;
	[HideInInspector]
	public MenuItem menuItem;
	[HideInInspector]
	public int index;
	[HideInInspector]
	public List<MenuButton> siblings;
	/// <summary>
	/// 0 when collapsed and 1 when expanded; children read it to animate their position and
	/// separator alpha.
	/// </summary>
	[HideInInspector]
	public float expandProgress=0;

	private enum State{
		Collapsed,
		Collapsing,
		Expanding,
		Expanded
	}

	private Vector2? _position = null;
	private State _state = State.Collapsed;

	public Vector2 position{
		get
		{
			// Computed lazily when read before this button's first Update, e.g. by a child.
			if(_position == null){
				_position = CalculatePosition();
			}
			
			return (Vector2)_position;
		}
	}

	private State state{
		get
		{
			return _state;
		}
		set
		{
			// Side effects run only on a change; assigning the current state does nothing.
			if(value!=_state){
				switch(value){
				case State.Collapsed:
					break;
				case State.Collapsing:
					// Closing a branch that has children while its parent is open moves the view
					// back to the parent's offset.
					if(menu.useOffset && parent!=null && parent.state == State.Expanded && children!=null && children.Count>0){
						menu.targetOffset = parent.CalculateOffset();
					}
					break;
				case State.Expanded:
					if(menuItem.function != Menu.Function.Back)
					{
						menu.ActivateFunction(menuItem.function);
					}
					break;
				case State.Expanding:
					
					// Opening one button closes any sibling not already collapsed, so one branch
					// per level is open.
					if(siblings!=null){
						foreach(MenuButton button in siblings){
							if(button.state != State.Collapsed){
								button.state = State.Collapsing;
							}
						}
					}
					
					if(menu != null && menu.useOffset && children!=null && children.Count>0){
						menu.targetOffset = CalculateOffset();
					}
					
					break;
				}
				
				// Stored after the side effects, which therefore still see the old state.
				_state = value;
			}
		}
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if(parent == null && state != State.Expanded){
			state = State.Expanding;
		}
		
		switch(state){
		case State.Collapsed:
			break;
		case State.Collapsing:
			expandProgress -= collapseSpeed*Time.deltaTime;
			
			// Clamp and finish; the setter then runs the Collapsed case.
			if(expandProgress<0){
				expandProgress = 0;
				state = State.Collapsed;
			}
			
			break;
		case State.Expanded:
			break;
		case State.Expanding:
			expandProgress += expandSpeed*Time.deltaTime;
			
			if(expandProgress>1){
				expandProgress = 1;
				state = State.Expanded;
			}
			
			break;
		}
		
		// Recomputed every frame because ancestors move while they animate.
		_position = CalculatePosition();
	}
	
	void OnGUI () {
		if(menu.enabled){	
			// Children keep drawing while the parent collapses, so they visibly slide back.
			if(parent == null || parent.state != State.Collapsed){
				if(!menuItem.clickable){
					GUI.color = menu.GetAlpha(rootColor);
				}
				else{

					// on some platforms(unity android) the parent might have gone over to collapsing state
					// while the child still is expanded. in this case the child should also be set to collapsing.
					if(parent.state == State.Collapsing){
						state = State.Collapsing;
					}
					
					switch(state){
					case State.Collapsed:
						// While collapsing, expandProgress falls from 1 to 0, so the color runs
						// from selectedColor back to the resting color.
						GUI.color = menu.GetAlpha((menuItem.function == Menu.Function.Back)?backColor:defaultColor);
						break;
					case State.Collapsing:
						GUI.color = menu.GetAlpha(Color.Lerp((menuItem.function == Menu.Function.Back)?backColor:defaultColor,selectedColor,expandProgress));
						break;
					case State.Expanded:
						GUI.color = menu.GetAlpha(selectedColor);
						break;
					case State.Expanding:
						GUI.color = menu.GetAlpha(Color.Lerp(selectionColor, selectedColor,expandProgress));
						break;
					}
				}
				
				GUI.DrawTexture(GetRect(), background);

				GUI.color = menu.GetAlpha(fontColor);
				// The style has no background, so the texture drawn above shows through; clicks on
				// non-clickable items do nothing.
				if(GUI.Button(GetRect(),menuItem.name, GetStyle()) && menuItem.clickable){
					SoundController.PlayButtonClick();
					if(menuItem.function == Menu.Function.Back)
					{
						// Back closes the branch it sits in.
						parent.Collapse();
					}
					else if(state != State.Expanded){
						state = State.Expanding;
					}
					else {
						state = State.Collapsing;
					}
				}
				
				// Siblings count n-1, so indices 0 to n-2 get a separator and the last row does
				// not; headers have no sibling list and get none.
				if(parent == null || (siblings!= null && index < siblings.Count)){
					// The separator fades in with the parent's expansion; this writes into the
					// shared seperatorColor field.
					seperatorColor.a = (parent == null)?1:parent.expandProgress;
					GUI.color = menu.GetAlpha(seperatorColor);
					GUI.DrawTexture(GetSeperatorRect(),seperatorBackground);
				}
			}
		}
	}
	
	private Vector2 CalculateOffset(){
		int recursiveLevel = GetRecursiveLevel();
		int recursiveIndexSum = GetRecursiveIndexSum();
		// E.g. level 2, index sum 3, size (200,40), padding 10, separator 2 gives (-390,-116),
		// halved to (-195,-58) when halfOffset is set.
		return new Vector2(-recursiveLevel*size.x+((recursiveLevel<1)?0:(recursiveLevel-1)*padding),-recursiveIndexSum*size.y+((recursiveIndexSum<1)?0:(recursiveIndexSum-1)*seperatorHeight))/((menu.halfOffset)?2:1);
	}
	
	private int GetRecursiveIndexSum(){
		// The root's own index is included in the sum.
		if(parent == null){
			return index;
		}
		
		return index + parent.GetRecursiveIndexSum();
	}
	
	private int GetRecursiveLevel(){
		if(parent == null){
			return 0;
		}
		
		return 1+parent.GetRecursiveLevel();
	}
	
	private Rect GetRect(){
		return new Rect(position.x,position.y,size.x,size.y);
	}

	private Rect GetSeperatorRect(){
		return new Rect(position.x,position.y+size.y,size.x,seperatorHeight);
	}

	private GUIStyle GetStyle(){
		return new GUIStyle(){font = font, normal = {textColor = fontColor}, alignment = TextAnchor.MiddleCenter };
	}

	private Vector2 CalculatePosition(){
		if(parent == null){
			// Centers a column of children.Count+1 rows. E.g. height 600, rows 40, separator 2 and
			// 3 children span 166, so the top is 217, and each index adds 42.
			return new Vector2((Screen.width-size.x)/2,
			                         (Screen.height-((size.y*(children.Count+1))+(seperatorHeight*(children.Count))))/2 + index*(size.y+seperatorHeight))
				+ ((menu.useOffset)?menu.offset:Vector2.zero);
		}
		else if(parent.parent == null){
			// First-level items sit in the same column one row below the root, their drop scaled
			// by the root's expandProgress.
			return new Vector2((Screen.width-size.x)/2,
			                         (Screen.height-((size.y*(siblings.Count+2))+(seperatorHeight*(siblings.Count+1))))/2+(index+1)*(size.y+seperatorHeight)*parent.expandProgress)
				+ ((menu.useOffset)?menu.offset:Vector2.zero);
		}

		// The first half of the parent's progress shifts the item right by one width plus padding;
		// the second half spreads it down by index rows. E.g. progress 0.75 gives the full shift
		// and half the drop.
		return parent.position + new Vector2((size.x+padding)*Mathf.Min(parent.expandProgress*2,1),index*(size.y+seperatorHeight)*Mathf.Max(parent.expandProgress*2-1,0));
	}

	/// <summary>
	/// Plays the sound only when the state actually changes.
	/// </summary>
	public void Collapse(){
		if(state != State.Collapsed){
			state = State.Collapsing;
			
			SoundController.PlayMenuCollapse();
		}
	}
	
	public void Expand(){
		if(state != State.Expanded){
			state = State.Expanding;
			
			SoundController.PlayMenuExpand();
		}
	}

}
