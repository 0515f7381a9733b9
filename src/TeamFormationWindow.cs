/*
 * Shows a centred, fading menu with a header, three formation choices and an okay button, with
 * thin separator bars between the rows. Start builds the five buttons from one prefab and calls
 * Hide. Each frame Update lays them out, pushes the shared alpha into them and moves alpha toward
 * 1 or 0 according to _state. Picking a formation records a preset, and Accept commits it to
 * TeamFormationSelector and hides the window. Show needs the buttons that Start creates.
 */
using UnityEngine;
using System;

using static Flickball.DataModel.Team;

public class TeamFormationWindow : MonoBehaviour {

    private enum State {
        Hiding,
        Showing
    }

	private string _title;
	
	public string title {
		get {
			return _title;
		}
		set {
			_title = value;
			_header.name = _title;
		}
	}

	public WindowButton buttonPrefab;
	
	public Texture2D whitePixel;
    public Color seperatorColor;
    public float seperatorHeight;
	
	public Color acceptColor;
	
	public float alpha;
	public float fadeSpeed;

    /// <summary>
    /// Only picks the fade direction. Show and Hide switch it, and Update does the enabling or
    /// disabling.
    /// </summary>
    private State _state;

	private WindowButton _4321Button;
	private WindowButton _3232Button;
	private WindowButton _2143Button;
	private WindowButton _acceptButton;
	private WindowButton _header;
	
	/// <summary>
	/// Preset.SideLine means no formation has been picked. Hide resets to it, and Accept does
	/// nothing while it holds.
	/// </summary>
	private Preset _selectedTeamPreset;
	
	private void Start () {
		_header = Instantiate(buttonPrefab) as WindowButton;
		_header.name = _title;
		_header.clickable = false;

        _acceptButton = Instantiate(buttonPrefab) as WindowButton;
        _acceptButton.name = Localization.Text("button-okay");
        _acceptButton.clickable = true;
        _acceptButton.Clicked += Accept;
        _acceptButton.defaultColor = acceptColor;

        _4321Button = Instantiate(buttonPrefab) as WindowButton;
        _4321Button.name = Localization.Text("menu-formation-4321");
        _4321Button.clickable = true;
        _4321Button.Clicked += Formation4321;
        _4321Button.behaviour = WindowButton.Behaviour.Select;

        _3232Button = Instantiate(buttonPrefab) as WindowButton;
        _3232Button.name = Localization.Text("menu-formation-3232");
        _3232Button.clickable = true;
        _3232Button.Clicked += Formation3232;
        _3232Button.behaviour = WindowButton.Behaviour.Select;

        _2143Button = Instantiate(buttonPrefab) as WindowButton;
        _2143Button.name = Localization.Text("menu-formation-2143");
        _2143Button.clickable = true;
        _2143Button.Clicked += Formation2143;
        _2143Button.behaviour = WindowButton.Behaviour.Select;

		// Starting in Hiding fades from the inspector alpha down to 0, after which Update disables
		// the buttons and this component.
		Hide();
	}
	
	private void Update () {
        // Rows are one header height plus one separator apart, centred using the header's width.
        // With an 800x600 screen, a 40-pixel header and 4-pixel separators, the centre row top is
        // (600-40)/2 = 280, so header, 4321, 3232, 2143 and okay sit at y 192, 236, 280, 324 and
        // 368.
        _header.position = new Vector2((Screen.width - _header.size.x) / 2f, (Screen.height - _header.size.y) / 2f - 2f * _header.size.y - 2f * seperatorHeight);
        _4321Button.position = new Vector2((Screen.width - _header.size.x) / 2f, (Screen.height - _header.size.y) / 2f - _header.size.y - seperatorHeight);
        _3232Button.position = new Vector2((Screen.width - _header.size.x) / 2f, (Screen.height - _header.size.y) / 2f);
        _2143Button.position = new Vector2((Screen.width - _header.size.x) / 2f, (Screen.height - _header.size.y) / 2f + _header.size.y + seperatorHeight);
        _acceptButton.position = new Vector2((Screen.width - _header.size.x) / 2f, (Screen.height - _header.size.y) / 2f + 2f * _header.size.y + 2f * seperatorHeight);

        _header.transform.parent = transform;
        _4321Button.transform.parent = transform;
        _3232Button.transform.parent = transform;
        _2143Button.transform.parent = transform;
        _acceptButton.transform.parent = transform;
		
		// Alpha is copied before it is stepped below, so the buttons lag the window by one frame.
		_header.alpha = alpha;
		_4321Button.alpha = alpha;
		_3232Button.alpha = alpha;
		_2143Button.alpha = alpha;
		_acceptButton.alpha = alpha;
        
        switch (_state) {
            case State.Showing:
                if (alpha >= 1f) {
                    alpha = 1f;
                }
                else {
                    // fadeSpeed is alpha per second, so at 2 a full fade takes half a second.
                    // Overshoot past 1 is clamped on the next frame.
                    alpha += Time.deltaTime * fadeSpeed;
                }
                break;
            case State.Hiding:
                if (alpha <= 0f) {
                    alpha = 0f;
                    _header.enabled = false;
                    _4321Button.enabled = false;
                    _3232Button.enabled = false;
                    _2143Button.enabled = false;
                    _acceptButton.enabled = false;
                    // A disabled component gets no Update or OnGUI calls until Show enables it
                    // again.
                    enabled = false;
                }
                else {
                    alpha -= Time.deltaTime * fadeSpeed;
                }
                break;
        }
	}
	
	private void OnGUI () {
        GUI.color = GetAlpha(seperatorColor);
        // The four bars fill the gaps left in Update's layout, below the header, 4321, 3232 and
        // 2143. With the example numbers they start at y 232, 276, 320 and 364.
        GUI.DrawTexture(new Rect((Screen.width - _header.size.x) / 2f, (Screen.height - _header.size.y) / 2f - 2f * seperatorHeight - _header.size.y, _header.size.x, seperatorHeight), whitePixel);
        GUI.DrawTexture(new Rect((Screen.width - _header.size.x) / 2f, (Screen.height - _header.size.y) / 2f - seperatorHeight, _header.size.x, seperatorHeight), whitePixel);
        GUI.DrawTexture(new Rect((Screen.width - _header.size.x) / 2f, (Screen.height - _header.size.y) / 2f + _header.size.y, _header.size.x, seperatorHeight), whitePixel);
        GUI.DrawTexture(new Rect((Screen.width - _header.size.x) / 2f, (Screen.height - _header.size.y) / 2f + 2f * _header.size.y + seperatorHeight, _header.size.x, seperatorHeight), whitePixel);
		GUI.color = Color.white;
	}

    /// <summary>
    /// Keeps the RGB but replaces the alpha outright, so the separator colour's own alpha has no
    /// effect.
    /// </summary>
    private Color GetAlpha(Color color) {
        return new Color(color.r,color.g,color.b,alpha);
    } 
	
	/// <summary>
	/// Each handler clears the other two buttons before recording its preset.
	/// </summary>
	private void Formation4321(object sender, EventArgs args) {
		_3232Button.Deselect ();
		_2143Button.Deselect();
		Select(Preset._4321);
	}
	
	private void Formation3232(object sender, EventArgs args) {
		_4321Button.Deselect ();
		_2143Button.Deselect();
		Select(Preset._3232);
	}
	
	private void Formation2143(object sender, EventArgs args) {
		_4321Button.Deselect ();
		_3232Button.Deselect();
		Select(Preset._2143);
	}

    private void Select(Preset teamPreset) {
		// No selection sound plays for the no-choice value.
		if (teamPreset != Preset.SideLine )
			SoundController.PlayFormationSelect();
		_selectedTeamPreset = teamPreset;
        TeamFormationSelector.Show(teamPreset);
    }

    private void Accept(object sender, EventArgs args) {
        if (_selectedTeamPreset != Preset.SideLine) {
            // Commits through TeamFormationSelector.Select. Each pick before this only reached
            // TeamFormationSelector.Show.
            TeamFormationSelector.Select(_selectedTeamPreset);
			SoundController.PlayMenuAccept();
            Hide();
        }
    }
	
	/// <summary>
	/// Enabling this component lets Update run again and fade alpha up from wherever it stopped.
	/// </summary>
	public void Show() {
		enabled = true;
		_header.enabled = true;
		_4321Button.enabled = true;
		_3232Button.enabled = true;
        _2143Button.enabled = true;
        _acceptButton.enabled = true;
        
        _state = State.Showing;
	}
	
	/// <summary>
	/// Sets only the state and the choice. The buttons stay enabled until Update's fade reaches 0.
	/// </summary>
	public void Hide() {
		_4321Button.Deselect();
		_3232Button.Deselect();
        _2143Button.Deselect();
        
        _selectedTeamPreset = Preset.SideLine;
        
        _state = State.Hiding;
	}
}
