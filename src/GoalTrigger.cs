/*
 * Reports to GameController when a collider named FlickBall enters this trigger.
 */
using UnityEngine;

public class GoalTrigger : MonoBehaviour {

    void OnTriggerEnter(Collider other)
    {
        if (other.name == "FlickBall")
        {
            GameController.BallEnteredGoal();
        }
    }
}
