using UnityEngine;

/// <summary>
/// Puts the pieces back on their team's formation; the work is GameController's ResetPlayerPieces.
/// </summary>
public class PlayerPieceController : MonoBehaviour {

	public void Reset() {
		GetComponent<GameController>().ResetPlayerPieces();
	}
}
