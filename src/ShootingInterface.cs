using UnityEngine;

/// <summary>
/// Takes a shot, the human's or ShootingAI's, and follows it.
/// </summary>
public class ShootingInterface : MonoBehaviour {
	public static float power;

	public float angularDrag;
	public float maxAngularVelocity;
	public float maxSpeed;
	public float maxPower;

	public event System.Action shotEvent;

	public void Shoot(float power, Vector3 crossTranslation, Vector3 translation) {
		throw new System.NotImplementedException("issue 4: shooting");
	}
}
