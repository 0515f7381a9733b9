/*
 * Holds the field geometry in the x–z plane, centred on the origin, with a goal area and a penalty
 * area at each end of the x axis and a centre circle. Start registers one instance in a static
 * slot. Every static query reads that slot, so none of them works before Start has run. The
 * helpers test positions against the areas, push positions out to area edges, and classify where
 * the ball left play, writing restart spots into GameController.currentGame.outOfBoundsPosition.
 */
using Flickball.DataModel;
using UnityEngine;

public class PlayingField : MonoBehaviour
{
    /// <summary>
    /// This stays null until some field's Start runs. If several fields start, the last one wins.
    /// </summary>
    private static PlayingField _instance = null;
    public static PlayingField instance { get { return _instance; } }

    /// <summary>
    /// bounds.x is the full length along x, and bounds.y is the full width along z. The edges sit
    /// at plus and minus half of each.
    /// </summary>
    public Vector2 bounds;
    /// <summary>
    /// The x component is the depth inward from the end line, and the y component is the width
    /// centred on z = 0. penaltyArea uses the same layout.
    /// </summary>
    public Vector2 goalArea;
    public Vector2 penaltyArea;
    public float penaltyKickGoalDistance;
    public float centerCircleRadius;
    /// <summary>
    /// This is a static margin shared by all fields. A position must pass the lines by more than
    /// this before IsOutOfBounds reports true.
    /// </summary>
    public static float outOfBoundsOffset = 0.3f;

    /// <summary>
    /// These objects' positions are the corner-kick spots. The player1 pair serves the negative-x
    /// end and the player2 pair the positive-x end, and "Left" is chosen when z &lt; 0.
    /// </summary>
    public GameObject player1LeftCorner;
    public GameObject player1RightCorner;
    public GameObject player2LeftCorner;
    public GameObject player2RightCorner;

    // Use this for initialization
    void Start()
    {
        if (_instance != null)
        {
            Debug.LogWarning("More than one playing field detected. Unpredicted behaviour might occur.");
        }

        // A second field only triggers a warning, and then it replaces the first.
        _instance = this;
    }

    void OnDrawGizmos()
    {
        DrawBounds();
        DrawGoalAreas();
        DrawPenaltyAreas();
        DrawCenterCircle();
    }

    /// <summary>
    /// The four sides join the corners at plus and minus half of each bound, at height 0. For
    /// example, bounds (100, 60) gives corners (±50, 0, ±30).
    /// </summary>
    void DrawBounds()
    {
        Debug.DrawLine(new Vector3(-bounds.x / 2, 0f, -bounds.y / 2), new Vector3(-bounds.x / 2, 0f, bounds.y / 2), Color.red);
        Debug.DrawLine(new Vector3(-bounds.x / 2, 0f, -bounds.y / 2), new Vector3(+bounds.x / 2, 0f, -bounds.y / 2), Color.red);
        Debug.DrawLine(new Vector3(+bounds.x / 2, 0f, bounds.y / 2), new Vector3(-bounds.x / 2, 0f, bounds.y / 2), Color.red);
        Debug.DrawLine(new Vector3(+bounds.x / 2, 0f, bounds.y / 2), new Vector3(+bounds.x / 2, 0f, -bounds.y / 2), Color.red);
    }

    /// <summary>
    /// Each goal area is drawn with three lines, since its fourth side lies on the end line already
    /// drawn by DrawBounds.
    /// </summary>
    void DrawGoalAreas()
    {
        Debug.DrawLine(new Vector3(-bounds.x / 2, 0f, -goalArea.y / 2), new Vector3(-bounds.x / 2 + goalArea.x, 0f, -goalArea.y / 2), Color.red);
        Debug.DrawLine(new Vector3(-bounds.x / 2, 0f, goalArea.y / 2), new Vector3(-bounds.x / 2 + goalArea.x, 0f, goalArea.y / 2), Color.red);
        Debug.DrawLine(new Vector3(-bounds.x / 2 + goalArea.x, 0f, -goalArea.y / 2), new Vector3(-bounds.x / 2 + goalArea.x, 0f, goalArea.y / 2), Color.red);
        Debug.DrawLine(new Vector3(bounds.x / 2, 0f, -goalArea.y / 2), new Vector3(bounds.x / 2 - goalArea.x, 0f, -goalArea.y / 2), Color.red);
        Debug.DrawLine(new Vector3(bounds.x / 2, 0f, goalArea.y / 2), new Vector3(bounds.x / 2 - goalArea.x, 0f, goalArea.y / 2), Color.red);
        Debug.DrawLine(new Vector3(bounds.x / 2 - goalArea.x, 0f, -goalArea.y / 2), new Vector3(bounds.x / 2 - goalArea.x, 0f, goalArea.y / 2), Color.red);
    }

    void DrawPenaltyAreas()
    {
        Debug.DrawLine(new Vector3(-bounds.x / 2, 0f, -penaltyArea.y / 2), new Vector3(-bounds.x / 2 + penaltyArea.x, 0f, -penaltyArea.y / 2), Color.red);
        Debug.DrawLine(new Vector3(-bounds.x / 2, 0f, penaltyArea.y / 2), new Vector3(-bounds.x / 2 + penaltyArea.x, 0f, penaltyArea.y / 2), Color.red);
        Debug.DrawLine(new Vector3(-bounds.x / 2 + penaltyArea.x, 0f, -penaltyArea.y / 2), new Vector3(-bounds.x / 2 + penaltyArea.x, 0f, penaltyArea.y / 2), Color.red);
        // This draws a small cross at the penalty spot, penaltyKickGoalDistance in from the end
        // line. It matches GetLeftPenaltyKickPosition and GetRightPenaltyKickPosition.
        Debug.DrawLine(new Vector3(-bounds.x / 2 + penaltyKickGoalDistance - 1f, 0f, -1f), new Vector3(-bounds.x / 2 + penaltyKickGoalDistance + 1f, 0f, 1f), Color.red);
        Debug.DrawLine(new Vector3(-bounds.x / 2 + penaltyKickGoalDistance - 1f, 0f, 1f), new Vector3(-bounds.x / 2 + penaltyKickGoalDistance + 1f, 0f, -1f), Color.red);
        Debug.DrawLine(new Vector3(bounds.x / 2, 0f, -penaltyArea.y / 2), new Vector3(bounds.x / 2 - penaltyArea.x, 0f, -penaltyArea.y / 2), Color.red);
        Debug.DrawLine(new Vector3(bounds.x / 2, 0f, penaltyArea.y / 2), new Vector3(bounds.x / 2 - penaltyArea.x, 0f, penaltyArea.y / 2), Color.red);
        Debug.DrawLine(new Vector3(bounds.x / 2 - penaltyArea.x, 0f, -penaltyArea.y / 2), new Vector3(bounds.x / 2 - penaltyArea.x, 0f, penaltyArea.y / 2), Color.red);
        Debug.DrawLine(new Vector3(bounds.x / 2 - penaltyKickGoalDistance - 1f, 0f, -1f), new Vector3(bounds.x / 2 - penaltyKickGoalDistance + 1f, 0f, 1f), Color.red);
        Debug.DrawLine(new Vector3(bounds.x / 2 - penaltyKickGoalDistance - 1f, 0f, 1f), new Vector3(bounds.x / 2 - penaltyKickGoalDistance + 1f, 0f, -1f), Color.red);
    }

    void DrawCenterCircle()
    {
        // Point i lies at angle i * 2π / 16, with sin giving x and cos giving z, so the circle
        // starts on +z. For the last segment, i + 1 = 16 lands back on the first point and closes
        // the loop.
        var steps = 16;
        for (int i = 0; i < steps; i++)
        {
            Debug.DrawLine(new Vector3(Mathf.Sin(i * 2 * Mathf.PI / steps), 0f, Mathf.Cos(i * 2 * Mathf.PI / steps)) * centerCircleRadius, new Vector3(Mathf.Sin((i + 1) * 2 * Mathf.PI / steps), 0f, Mathf.Cos((i + 1) * 2 * Mathf.PI / steps)) * centerCircleRadius, Color.red);
        }
    }

    public static bool IsOutOfBounds(Vector3 position)
    {
        // Height is ignored. For example, with bounds.x = 100 and the 0.3 margin, x must be below
        // -50.3 or above 50.3.
        return position.x < -(_instance.bounds.x / 2 + outOfBoundsOffset) || position.x > _instance.bounds.x / 2 + outOfBoundsOffset || position.z < -(_instance.bounds.y / 2 + outOfBoundsOffset) || position.z > _instance.bounds.y / 2 + outOfBoundsOffset;
    }

    public static bool IsInsideLeftGoalArea(Vector3 position)
    {
        // The inequalities are strict, so a point exactly on an edge counts as outside. Height is
        // ignored. The other area tests follow the same rules.
        return position.x > -_instance.bounds.x / 2 && position.x < -_instance.bounds.x / 2 + _instance.goalArea.x && position.z > -_instance.goalArea.y / 2 && position.z < _instance.goalArea.y / 2;
    }

    public static bool IsInsideRightGoalArea(Vector3 position)
    {
        return position.x > _instance.bounds.x / 2 - _instance.goalArea.x && position.x < _instance.bounds.x / 2 && position.z > -_instance.goalArea.y / 2 && position.z < _instance.goalArea.y / 2;
    }

    public static bool IsInsideLeftPenaltyArea(Vector3 position)
    {
        return position.x > -_instance.bounds.x / 2 && position.x < -_instance.bounds.x / 2 + _instance.penaltyArea.x && position.z > -_instance.penaltyArea.y / 2 && position.z < _instance.penaltyArea.y / 2;
    }

    public static bool IsInsideRightPenaltyArea(Vector3 position)
    {
        return position.x > _instance.bounds.x / 2 - _instance.penaltyArea.x && position.x < _instance.bounds.x / 2 && position.z > -_instance.penaltyArea.y / 2 && position.z < _instance.penaltyArea.y / 2;
    }

    public static bool IsInsideCenterCircle(Vector3 position)
    {
        // Height is dropped before measuring, so only the distance in the x–z plane from the
        // origin counts.
        return Vector3.Distance(Vector3.zero, new Vector3(position.x, 0f, position.z)) < _instance.centerCircleRadius;
    }

    /// <summary>
    /// Casts a ray from the centre of the nearer goal line, through position, and returns where the
    /// ray crosses the goal-area border. Height is kept. x = 0 counts as the left end.
    /// </summary>
    public static Vector3 CalculatePositionOutsideGoalArea(Vector3 position)
    {
        Vector3 newPosition = Vector3.zero;
        
        if (position.x > 0)
        {
            // Angles are measured from +x, with positive z mapped above π. angle1 and angle2 are
            // the directions to the two inner corners of the area, so angles between them point
            // into the field and hit the inner edge.
            var angle1 = (Mathf.Acos(new Vector2(-_instance.goalArea.x, _instance.goalArea.y / 2).normalized.x));
            var angle2 = 2 * Mathf.PI - angle1;

            var normalizedPosition = new Vector2(position.x, position.z) - new Vector2(_instance.bounds.x / 2, 0);
            normalizedPosition = normalizedPosition.normalized;

            var positionAngle = Mathf.Acos(normalizedPosition.x);
            if (normalizedPosition.y > 0) positionAngle = 2 * Mathf.PI - positionAngle;
            Debug.Log(positionAngle + ", " + angle1 + ", " + angle2);
            if (positionAngle > angle1 && positionAngle < angle2)
            {
                // This is the worked case bounds.x = 100, goalArea = (6, 20), position (47, 0, 2).
                // Then angle1 ≈ 2.111, angle2 ≈ 4.172, and positionAngle ≈ 3.730. The result is x
                // = 44 and z = 6 · tan(3.730) ≈ 4, which is the point where the ray from (50, 0)
                // through (47, 2) reaches x = 44.
                newPosition = new Vector3(_instance.bounds.x / 2 - _instance.goalArea.x, position.y, _instance.goalArea.x * Mathf.Tan(positionAngle));
            }
            else if (positionAngle <= angle1)
            {
                // Angles up to angle1 point to negative z, so the ray meets the edge z =
                // -goalArea.y / 2, and x follows from the cotangent of the angle.
                newPosition = new Vector3(_instance.bounds.x / 2 + _instance.goalArea.y / 2 / Mathf.Tan(positionAngle), position.y, -_instance.goalArea.y / 2);
            }
            else if (positionAngle >= angle2)
            {
                newPosition = new Vector3(_instance.bounds.x / 2 - _instance.goalArea.y / 2 / Mathf.Tan(positionAngle), position.y, _instance.goalArea.y / 2);
            }
        }
        else
        {
            // On the left end, the corner directions sit either side of angle 0, so angles outside
            // the range from angle1 to angle2 point into the field toward the inner edge.
            var angle1 = (Mathf.Acos(new Vector2(_instance.goalArea.x, _instance.goalArea.y / 2).normalized.x));
            var angle2 = 2 * Mathf.PI - angle1;

            var normalizedPosition = new Vector2(position.x, position.z) - new Vector2(-_instance.bounds.x / 2, 0);
            normalizedPosition = normalizedPosition.normalized;

            var positionAngle = Mathf.Acos(normalizedPosition.x);
            if (normalizedPosition.y > 0) positionAngle = 2 * Mathf.PI - positionAngle;
            if (positionAngle < angle1 || positionAngle > angle2)
            {
                newPosition = new Vector3(-_instance.bounds.x / 2 + _instance.goalArea.x, position.y, -_instance.goalArea.x * Mathf.Tan(positionAngle));
            }
            else if (positionAngle <= (Mathf.PI))
            {
                newPosition = new Vector3(-_instance.bounds.x / 2 + _instance.goalArea.y / 2 / Mathf.Tan(positionAngle), position.y, -_instance.goalArea.y / 2);
            }
            else
            {
                newPosition = new Vector3(-_instance.bounds.x / 2 - _instance.goalArea.y / 2 / Mathf.Tan(positionAngle), position.y, _instance.goalArea.y / 2);
            }
        }
        
        return newPosition;
    }

    /// <summary>
    /// This is the same ray construction as CalculatePositionOutsideGoalArea, using the
    /// penalty-area size instead of the goal-area size.
    /// </summary>
    public static Vector3 CalculatePositionOutsidePenaltyArea(Vector3 position)
    {
        Vector3 newPosition = Vector3.zero;

        if (position.x > 0)
        {
            var angle1 = (Mathf.Acos(new Vector2(-_instance.penaltyArea.x, _instance.penaltyArea.y / 2).normalized.x));
            var angle2 = 2 * Mathf.PI - angle1;

            var normalizedPosition = new Vector2(position.x, position.z) - new Vector2(_instance.bounds.x / 2, 0);
            normalizedPosition = normalizedPosition.normalized;

            var positionAngle = Mathf.Acos(normalizedPosition.x);
            if (normalizedPosition.y > 0) positionAngle = 2 * Mathf.PI - positionAngle;
            if (positionAngle > angle1 && positionAngle < angle2)
            {
                newPosition = new Vector3(_instance.bounds.x / 2 - _instance.penaltyArea.x, position.y, _instance.penaltyArea.x * Mathf.Tan(positionAngle));
            }
            else if (positionAngle <= angle1)
            {
                newPosition = new Vector3(_instance.bounds.x / 2 + _instance.penaltyArea.y / 2 / Mathf.Tan(positionAngle), position.y, -_instance.penaltyArea.y / 2);
            }
            else if (positionAngle >= angle2)
            {
                newPosition = new Vector3(_instance.bounds.x / 2 - _instance.penaltyArea.y / 2 / Mathf.Tan(positionAngle), position.y, _instance.penaltyArea.y / 2);
            }
        }
        else
        {
            var angle1 = (Mathf.Acos(new Vector2(_instance.penaltyArea.x, _instance.penaltyArea.y / 2).normalized.x));
            var angle2 = 2 * Mathf.PI - angle1;

            var normalizedPosition = new Vector2(position.x, position.z) - new Vector2(-_instance.bounds.x / 2, 0);
            normalizedPosition = normalizedPosition.normalized;

            var positionAngle = Mathf.Acos(normalizedPosition.x);
            if (normalizedPosition.y > 0) positionAngle = 2 * Mathf.PI - positionAngle;
            if (positionAngle < angle1 || positionAngle > angle2)
            {
                newPosition = new Vector3(-_instance.bounds.x / 2 + _instance.penaltyArea.x, position.y, -_instance.penaltyArea.x * Mathf.Tan(positionAngle));
            }
            else if (positionAngle <= (Mathf.PI))
            {
                newPosition = new Vector3(-_instance.bounds.x / 2 + _instance.penaltyArea.y / 2 / Mathf.Tan(positionAngle), position.y, -_instance.penaltyArea.y / 2);
            }
            else
            {
                newPosition = new Vector3(-_instance.bounds.x / 2 - _instance.penaltyArea.y / 2 / Mathf.Tan(positionAngle), position.y, _instance.penaltyArea.y / 2);
            }
        }

        return newPosition;
    }

    public static Vector3 CalculatePositionOutsideCenterCircle(Vector3 position)
    {
        // This scales the full 3D direction, so a non-zero y shrinks the x–z part. For example,
        // (3, 0, 4) with radius 10 gives (6, 0, 8). A zero position stays at zero, because Unity
        // normalizes a zero vector to zero.
        return position.normalized * _instance.centerCircleRadius;
    }

    /// <summary>
    /// The sides are tested before the ends, so a ball past a corner on both axes becomes a
    /// throw-in. A goal kick at the negative-x end leaves outOfBoundsPosition unchanged. A position
    /// inside the bounds falls through to ThrowIn without setting any spot.
    /// </summary>
    public static Game.ShotResult DetermineOutOfBoundsResult(Vector3 position)
    {
        // In a penalty shoot-off, any exit is a miss and no restart spot is written.
        if (GameController.currentGame.mode == Game.Mode.PenaltyShootOff)
            return Game.ShotResult.Miss;

        if (position.z > _instance.bounds.y / 2)
        {
            GameController.currentGame.outOfBoundsPosition = new Vector3(position.x, 0.2f, _instance.bounds.y / 2);
            return Game.ShotResult.ThrowIn;
        }
        if (position.z < -_instance.bounds.y / 2)
        {
            GameController.currentGame.outOfBoundsPosition = new Vector3(position.x, 0.2f, -_instance.bounds.y / 2);
            return Game.ShotResult.ThrowIn;
        }
        if (position.x < -_instance.bounds.x / 2)
        {
            if (GameController.GetPlayerTouchedBall() == GameController.currentGame.player1)
            {
                GameController.currentGame.outOfBoundsPosition = position.z < 0 ? _instance.player1LeftCorner.transform.position : _instance.player1RightCorner.transform.position;
                return Game.ShotResult.CornerKick;
            }
            else
            {
                return Game.ShotResult.GoalKick;
            }

        }
        if (position.x > _instance.bounds.x / 2)
        {
            // The end-line point is written first and then replaced if the result is a corner. For
            // example, with bounds.x = 100, position (52, 0, -10) and player1 touching last, the
            // spot is (50, 0.2, -10) and the result is GoalKick.
            GameController.currentGame.outOfBoundsPosition = new Vector3(_instance.bounds.x / 2, 0.2f, position.z);
            if (GameController.GetPlayerTouchedBall() == GameController.currentGame.player2)
            {
                GameController.currentGame.outOfBoundsPosition = position.z < 0 ? _instance.player2LeftCorner.transform.position : _instance.player2RightCorner.transform.position;
                return Game.ShotResult.CornerKick;
            }
            else
            {
                return Game.ShotResult.GoalKick;
            }
        }

        return Game.ShotResult.ThrowIn;
    }

    public static Vector3 GetRightPenaltyKickPosition()
    {
        // The penalty spot sits on the x axis at height 0. For example, bounds.x = 100 and a
        // distance of 11 give (39, 0, 0), and the left spot mirrors it at (-39, 0, 0).
        return new Vector3(_instance.bounds.x / 2 - _instance.penaltyKickGoalDistance, 0, 0);
    }

    public static Vector3 GetLeftPenaltyKickPosition()
    {
        return new Vector3(-_instance.bounds.x / 2 + _instance.penaltyKickGoalDistance, 0, 0);
    }

    void OnTriggerEnter(Collider other)
    {
        // A bounce sound plays only while a shot is in progress. GameController.currentGame must
        // be set before any collider touches this trigger.
        if (other.name == "FlickBall" && GameController.currentGame.state == Game.State.Shooting)
        {
            SoundController.PlayBallBounce();     
        }
    }

    public static Vector3 GetGoalKeeperPosition(Player player)
    {
        // The keeper stands halfway into the goal area. For example, with bounds.x = 100 and
        // goalArea.x = 6, the keeper is at x = -47 for player1 and +47 for any other player.
        return new Vector3((instance.bounds.x / 2 - instance.goalArea.x / 2) * (player == GameController.currentGame.player1 ? -1 : 1), 0f, 0f);
    }
}
