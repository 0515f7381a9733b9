/*
 * Bends a moving ball's path and remembers the last player piece it hit. SetCurviness stores a
 * force and starts the GoingUp phase. FixedUpdate then adds that force on each physics step while
 * speed exceeds minVelecitoyForCurve. It switches to GoingDown once vertical velocity turns
 * negative, and to Normal, which ends the curve, once it turns positive again. Hits are tracked
 * through the static BallCollision event, subscribed in Start and removed in OnDestroy.
 */
using UnityEngine;

public class BallController : MonoBehaviour
{
    private enum State
    {
        Normal,
        GoingUp,
        GoingDown
    }

    public float minVelecitoyForCurve;
    public MeshRenderer arrowMesh;

    private Vector3 _curveDirection;

    [HideInInspector]
    public PlayerPiece ballCollisionPlayerPiece = null;

    private State _state;

    void Start()
    {
        // The event is static, so a collision from any BallCollision overwrites
        // ballCollisionPlayerPiece.
        BallCollision.ballCollided += LatestBallCollisionObject; 
    }

    void OnDestroy()
    {
        BallCollision.ballCollided -= LatestBallCollisionObject;
    }

    void FixedUpdate()
    {
        // Below the threshold the phase is kept, not reset, so the curve resumes if the ball
        // speeds up again.
        if (this.rigidbody.velocity.magnitude > minVelecitoyForCurve)
        {
            switch (_state)
            {
                case State.GoingUp:
                    DoCurve();

                    if (rigidbody.velocity.y < 0)
                    {
                        _state = State.GoingDown;
                    }

                    break;
                case State.GoingDown:
                    DoCurve();

                    if (rigidbody.velocity.y > 0)
                    {
                        _state = State.Normal;
                    }

                    break;
            } 
        }
    }

    public void SetCurviness(Vector3 direction)
    {
        _curveDirection = direction;
        _state = State.GoingUp;
    }

    private void DoCurve()
    {
        rigidbody.AddForce(_curveDirection);
    }

    public void ResetBallCollision()
    {
        // The field stays null until the next collision event arrives.
        ballCollisionPlayerPiece = null;
    }

    private void LatestBallCollisionObject(PlayerPiece playerPiece)
    {
        ballCollisionPlayerPiece = playerPiece;
    }
}
