using System;
using UnityEngine;

/* This script controls a button on an ingame UI window.*/
public class WindowButton : MonoBehaviour {
	/// <summary>
	/// Click returns to normal after firing; Toggle switches on every press; Select stays selected
	/// until Deselect is called.
	/// </summary>
	public enum Behaviour {
		Click, Toggle, Select
	};
	
	[HideInInspector]
	public bool clickable;
	public Vector2 position;
	public Vector2 size;
	
	public Font font;
	public Texture2D background;
	public Color fontColor;
	
	public Color defaultColor;				// default color.
	public Color selectedColor;				// selected color.
	public Color selectionColor;			// selection color.
	public Color unclickableColor;			// unclickable color.
	public Color seperatorColor;			// seperator color.
	
	public Texture2D seperatorBackground;	// seperator background.
	public float seperatorHeight;
	
	// this float controls how fast the button should deselect.
	public float deselectSpeed;
	// this float controls how fast the button should select.
	public float selectSpeed;
	
	public float alpha;
	
	public bool drawSeparator;
	
	private State _state;
	// this float is the amount of selection to this button. 0 == off, 1 == on.
	private float _selectProgress;
	
	public Behaviour behaviour;
	
	/// <summary>
	/// Raised each time the state moves into Selected, never at the moment of the press.
	/// </summary>
	public event ClickEventHandler Clicked;

	/* ========================== state-stuff =============================== */
	private State state {
		get { return _state; }
		// Setting the same state again does nothing, so Clicked fires once per entry into
		// Selected.
		set {
			if (value != _state) {
				switch(value) {
				case State.Normal:
					break;
				case State.Deselecting:
					break;
				case State.Selected:
					OnClicked(EventArgs.Empty);
					break;
				case State.Selecting:
					break;
				}
				_state = value;
			}
		}
	}
	/* ======================================================================== */

	/* /==========================event-stuff================================\ */
	protected virtual void OnClicked(EventArgs e) {
		if (Clicked != null) {
			Clicked(this, e);
		}
	}
	/* \=========================================================================/ */

	private void Start() {
	}
	
	private void Update() {
		switch(state) {
		case State.Normal:
			break;
		case State.Deselecting:
			// Counts progress down toward 0, then settles in Normal.
			_selectProgress -= deselectSpeed * Time.deltaTime;
			if (_selectProgress < 0.0f) {
				_selectProgress = 0.0f;
				state = State.Normal;
			}
			break;
		case State.Selected:
			// A Click button drops out of Selected on the frame after it fires.
			if (behaviour == Behaviour.Click) {
				state = State.Deselecting;
			}
			break;
		case State.Selecting:
			// Counts progress up toward 1; Clicked fires only when it passes 1, so the event comes
			// after the animation.
			_selectProgress += selectSpeed * Time.deltaTime;
			if (_selectProgress > 1.0f) {
				_selectProgress = 1.0f;
				state = State.Selected;
			}
			break;
		default:
			break;
		}
	}
	
	private void OnGUI() {
		// An unclickable button is drawn in one colour whatever its state.
		if (!clickable) {
			GUI.color = GetAlpha(unclickableColor);
		} else {
			switch (state) {
			case State.Normal:
				GUI.color = GetAlpha(defaultColor);
				break;
			case State.Deselecting:
				GUI.color = GetAlpha(Color.Lerp(defaultColor,selectedColor,_selectProgress));
				break;
			case State.Selected:
				GUI.color = GetAlpha(selectedColor);
				break;
			case State.Selecting:
				GUI.color = GetAlpha(Color.Lerp(selectionColor,selectedColor,_selectProgress));
				break;
			default:
				break;
			}
		}
		
		GUI.DrawTexture(GetRect(), background);
		
		GUI.color = GetAlpha(fontColor);
		
		// The clickable check comes after GUI.Button, so an unclickable button still takes up the
		// click but does nothing with it.
		if (GUI.Button(GetRect(), this.name, GetStyle()) && clickable) {
			SoundController.PlayButtonClick();
			switch (behaviour) {
			case Behaviour.Click:
				if (state!=State.Selected) {
					state = State.Selecting;
				}
				break;
			case Behaviour.Toggle:
				if (state!=State.Selected) {
					state = State.Selecting;
				} else {
					state = State.Deselecting;
				}
				break;
			case Behaviour.Select:
				if (state!=State.Selected) {
					state = State.Selecting;
				}
				break;
			default:
				break;
			}
		}
		
		if( drawSeparator ) {
			GUI.color = GetAlpha(seperatorColor);
			GUI.DrawTexture(new Rect(position.x, position.y + size.y, size.x, seperatorHeight), seperatorBackground);
		}
	}
	
	/**
	 * This function controls the alpha 
	 * \param color	the default color.
	 * \return		the new color with it's alpha changed to the alpha-value of this button.
	 */
	private Color GetAlpha(Color color) {
		return new Color(color.r,color.g,color.b,color.a*alpha);
	}

	/**
	 * This function returns a rect-object of this button.
	 * \return		the rect of this button.
	 */
	private Rect GetRect() {
		return new Rect(position.x, position.y, size.x, size.y);
	}
	
	private GUIStyle GetStyle() {
		// A new style is built on each call, and this runs every OnGUI.
		GUIStyle style = new GUIStyle();
		style.font = font;
		style.normal.textColor = fontColor;
		style.alignment = TextAnchor.MiddleCenter;
		return style;
	}

	public void Deselect() {
		// A button already in Normal is left as it is, which keeps progress from being pushed
		// below zero.
		if (state != State.Normal) {
			state = State.Deselecting;
		}
	}
	
	public delegate void ClickEventHandler(object sender, EventArgs e);
	
	private enum State {
		Normal,
		Deselecting,
		Selecting,
		Selected
	}
}
