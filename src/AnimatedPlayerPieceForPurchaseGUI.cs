/*
 * Turns this object about its own up axis at rotateSpeed degrees per second for as long as
 * RotatePiece runs as a coroutine, and swaps the model's material.
 */
using UnityEngine;
using System.Collections;

public class AnimatedPlayerPieceForPurchaseGUI : MonoBehaviour
{
    public float rotateSpeed;

    public GameObject model;


    public IEnumerator RotatePiece()
    {
        while (true)
        {
            transform.Rotate(Vector3.up, rotateSpeed * Time.deltaTime, Space.Self);
            yield return null;
        }
    }

    public void SetMaterial(Material material)
    {
        model.renderer.material = material;
    }
}
