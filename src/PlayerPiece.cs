using UnityEngine;
using Flickball.DataModel;

/// <summary>
/// One piece on the field, spawned by GameController from its prefab. The selection marker shows
/// the piece holding the ball, the highlight the pieces its side may move.
/// </summary>
public class PlayerPiece : MonoBehaviour {
	public Player player;
	public bool isGoalKeeper;
	public TeamState teamState;
	public TeamJersey teamColour;

	public Renderer selectionMarker;
	public Renderer highlightMarker;

	/// <summary>
	/// The piece wears its team's jersey, or its side's own colour.
	/// </summary>
	private void Update() {
		Material jersey = MasterController.GetJersey(teamColour, teamState);
		if (jersey != null) {
			renderer.material = jersey;
		}
		else if (player != null && player == GameController.currentGame.player1) {
			GameController.SetPlayer1Material(renderer);
		}
		else if (player != null) {
			GameController.SetPlayer2Material(renderer);
		}
	}

	public void Select() {
		selectionMarker.enabled = true;
	}

	public void Unselect() {
		selectionMarker.enabled = false;
	}

	public void Highlight() {
		highlightMarker.enabled = true;
	}

	public void Unhighlight() {
		highlightMarker.enabled = false;
	}

	/// <summary>
	/// Player two's pieces face the other way, toward -x.
	/// </summary>
	public Quaternion GetDefaultRotation() {
		return GetDefaultRotation(GameController.currentGame != null && player == GameController.currentGame.player2);
	}

	/// <summary>
	/// A piece faces the goal it attacks: +x, or -x when flipped.
	/// </summary>
	public static Quaternion GetDefaultRotation(bool flip) {
		return Quaternion.Euler(0, flip ? 270 : 90, 0);
	}
}
