using UnityEngine;

/// <summary>
/// Holds an inspector GUISkin reference; its OnGUI draws nothing.
/// </summary>
public class SkinLoader : MonoBehaviour {

	public GUISkin skin;

    void OnGUI()
    {
		
    }
}
