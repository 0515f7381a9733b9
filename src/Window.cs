/*
 * Declares a Function enum whose only member is None; Start and Update are empty.
 */
using UnityEngine;

public class Window : MonoBehaviour {
    public enum Function { None }
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
