using UnityEngine;
using Flickball.DataModel;
using static Flickball.DataModel.Team;

/// <summary>
/// Shows a formation on the field while a side chooses it in TeamFormationWindow, and gives the
/// side the chosen one. The static methods go through the last instance woken.
/// </summary>
public class TeamFormationSelector : MonoBehaviour {
	/// <summary>
	/// The side choosing its formation.
	/// </summary>
	public static Player side;

	private static TeamFormationSelector _instance;

	private void Awake() {
		_instance = this;
	}

	/// <summary>
	/// The side's pieces take their places in the formation.
	/// </summary>
	public static void Show(Preset preset) {
		side.team = GetPreset(preset, side == GameController.currentGame.player2);
		_instance.GetComponent<PlayerPieceController>().Reset();
	}

	public static void Select(Preset preset) {
		Show(preset);
		MasterController.FormationChosen();
	}
}
