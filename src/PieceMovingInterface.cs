using UnityEngine;

/// <summary>
/// The human's move phase: lifting own pieces and carrying them over the field.
/// </summary>
public class PieceMovingInterface : MonoBehaviour {
	public int movementTime;
	public float carryHeight;
	public float minBallDistance;
	public PlayerPiece piece;

	public void Reset() {
		throw new System.NotImplementedException("issue 4: moving pieces");
	}

	public Vector3 GetValidPosition(Vector3 position) {
		throw new System.NotImplementedException("issue 4: moving pieces");
	}
}
