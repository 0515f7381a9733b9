/*
 * Watches the ball's collisions and raises the static ballCollided event with the PlayerPiece the
 * ball touched. Contacts with objects that have no PlayerPiece are ignored.
 */
using UnityEngine;

public delegate void BallCollidedDelegate(PlayerPiece playerPiece);

public class BallCollision : MonoBehaviour
{
    public static event BallCollidedDelegate ballCollided;

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.GetComponent<PlayerPiece>() != null)
        {
            if (ballCollided != null)
            {
                ballCollided(collision.gameObject.GetComponent<PlayerPiece>());
            } 
        } 
    }
}
