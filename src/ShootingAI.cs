/*
 * Takes an AI shot on the first Update and again each time more than 5 s have passed since the
 * last one. Shoot picks a target, either the centre of the attacked end or a teammate ahead of the
 * ball carrier, and preferably one with no opponent near the pass line on harder settings. Power
 * comes from the target distance and is perturbed on Easy and Normal. It is then boosted and
 * capped at maxPower before power and two offsets go to shootingInterface.Shoot.
 */
using UnityEngine;
using Flickball.DataModel;
using System.Collections.Generic;

public class ShootingAI : MonoBehaviour {

    public ShootingInterface shootingInterface;
    public float powerFactor;

    bool _shooting = false;
    float _startTime;

	void Start () {
    }
	
	void Update () {
        if (!_shooting)
        {
            Shoot();
            _shooting = true;
            _startTime = Time.time;
        }
        else if (_startTime + 5 < Time.time)
        {
            _shooting = false;
        }
    }

    void Shoot()
    {
        bool horizontalIsPositive = GameController.currentGame.currentPlayer == GameController.currentGame.player1;
        List<PlayerPiece> eligiblePlayers = new List<PlayerPiece>();
        // Eligible teammates are strictly ahead of the ball carrier in the attacking direction,
        // which excludes the carrier itself.
        foreach (PlayerPiece playerPiece in GameController.GetCurrentPlayerPieces())
        {
            if (horizontalIsPositive &&
                playerPiece.transform.position.x > GameController.currentGame.playerPieceWithBall.transform.position.x)
            {
                eligiblePlayers.Add(playerPiece);
                continue;
            }
            if (!horizontalIsPositive &&
                playerPiece.transform.position.x < GameController.currentGame.playerPieceWithBall.transform.position.x)
            {
                eligiblePlayers.Add(playerPiece);
                continue;
            }
        }
        Vector3 target = Vector3.zero;
        bool atGoal = false;
        // Shoots at goal when no teammate is ahead. It also does so on a 50% roll when fewer than
        // three teammates are ahead and the carrier is past x = 0 toward the attacked end.
        if (eligiblePlayers.Count == 0 ||
            (Random.value < 0.5f && eligiblePlayers.Count < 3 &&                 
            (horizontalIsPositive && GameController.currentGame.playerPieceWithBall.transform.position.x > 0 ||
            !horizontalIsPositive && GameController.currentGame.playerPieceWithBall.transform.position.x < 0)))
        {
            target = PlayingField.instance.bounds.x / 2 * (horizontalIsPositive ? Vector3.right : Vector3.left);
            atGoal = true;
        }
        else
        {
            target = PickPlayerToPassTo(eligiblePlayers).transform.position;
        }
        Vector3 crossTranslation = Vector3.zero;
        // translation points from the target back to the carrier. Flattened, it becomes a
        // one-ball-radius offset on the far side of the ball, and its full length gives the shot
        // distance.
        Vector3 translation = GameController.currentGame.playerPieceWithBall.transform.position - target;
        float horizontalDistance = translation.magnitude;
        float ballRadius = GameController.GetBall().GetComponentInChildren<MeshCollider>().bounds.size.x/2;
        translation = new Vector3(translation.x, 0, translation.z).normalized * ballRadius;
        // Because sin 45° · cos 45° = 0.5, this is sqrt(196.2 · d) / (1.5 · maxSpeed). For d = 20
        // that is sqrt(3924) ≈ 62.6, which with maxSpeed 50 gives about 0.84 before adjustments.
        float power = Mathf.Sqrt(98.1f * horizontalDistance / 
            (Mathf.Sin(45 * Mathf.Deg2Rad) * Mathf.Cos(45 * Mathf.Deg2Rad)))/ (shootingInterface.maxSpeed * 1.5f);
        // Easy scatters both offsets by up to 0.3 ball radii and power by ±0.2. Normal scatters
        // offsets by up to 0.8 radii and power by ±0.1, and Hard adds no noise.
        if (GameController.currentGame.difficulty == Game.Difficulty.Easy)
        {
            crossTranslation = RandomizedVector(Random.value* 0.3f * ballRadius);
            translation += RandomizedVector(Random.value * 0.3f * ballRadius);
            power += (Random.value * 2 - 1) * 0.2f;
        }
        if (GameController.currentGame.difficulty == Game.Difficulty.Normal)
        {
            crossTranslation = RandomizedVector(Random.value * 0.8f * ballRadius);
            translation += RandomizedVector(Random.value * 0.8f * ballRadius);
            power += (Random.value * 2 - 1) * 0.1f;
        }
        // Multiplies by 1.5 for goal shots and 1.1 for passes, then caps the result at maxPower.
        if (atGoal)
        {
            power *= 1.5f;
        }
        else
        {
            power *= 1.1f;
        }
        power = Mathf.Min(shootingInterface.maxPower, power);
        shootingInterface.Shoot(power, crossTranslation, translation);
    }

    /// <summary>
    /// Horizontal vector of the given length, pointing in a uniformly random direction in the x-z
    /// plane.
    /// </summary>
    Vector3 RandomizedVector(float distance)
    {
        float angle = Random.value * Mathf.PI * 2;
        return new Vector3(Mathf.Sin(angle), 0, Mathf.Cos(angle)) * distance;
    }

    /// <summary>
    /// On a free-player roll, picks at random among teammates with a clear pass line. Otherwise, or
    /// if none is clear, it picks at random among all given teammates.
    /// </summary>
    PlayerPiece PickPlayerToPassTo(List<PlayerPiece> playerPieces)
    {
        if (ShootAtFreePlayer())
        {
            List<PlayerPiece> freePlayers = new List<PlayerPiece>();
            foreach (PlayerPiece playerPiece in playerPieces)
            {
                if (IsPathClear(playerPiece))
                {
                    freePlayers.Add(playerPiece);
                }
            }
            if (freePlayers.Count > 0)
            {
                return freePlayers[Random.Range(0, freePlayers.Count)];
            }
        }
        return playerPieces[Random.Range(0, playerPieces.Count)];
    }

    /// <summary>
    /// Never on Easy, half the time on Normal, and always on Hard.
    /// </summary>
    bool ShootAtFreePlayer()
    {
        switch(GameController.currentGame.difficulty)
        {
            case Game.Difficulty.Easy: return false;
            case Game.Difficulty.Normal: return Random.value < 0.5f ? true : false;
            case Game.Difficulty.Hard: return true;
            default: return false;
        }
    }

    bool IsPathClear(PlayerPiece playerPiece)
    {
        foreach (PlayerPiece openent in GameController.GetOpenentPlayerPieces())
        {
            if (IsInTheWay(openent, playerPiece))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Ignores opponents behind the carrier or beyond the receiver. Ray normalises its direction,
    /// so the cross product's magnitude is the opponent's perpendicular distance from the
    /// ball-to-receiver line, and under 1 unit counts as blocking. For example, with the ball at
    /// the origin, the receiver at (10, 0, 0) and an opponent at (5, 0, 0.5), the distance is 0.5,
    /// so the opponent blocks.
    /// </summary>
    bool IsInTheWay(PlayerPiece openent, PlayerPiece playerPiece)
    {
        if (IsBehindShooter(openent))
        {
            return false;
        }
        if (IsBehindPlayerPiece(openent, playerPiece))
        {
            return false;
        }
        Ray r = new Ray(GameController.GetBall().transform.position,
            playerPiece.transform.position - GameController.GetBall().transform.position);
        return Vector3.Cross(r.direction, openent.transform.position - r.origin).magnitude < 1;
    }

    /// <summary>
    /// For player1, behind means a smaller x than the ball carrier; for the other player, a larger
    /// x.
    /// </summary>
    bool IsBehindShooter(PlayerPiece openent)
    {
        if (GameController.currentGame.currentPlayer == GameController.currentGame.player1)
        {
            return openent.transform.position.x < GameController.currentGame.playerPieceWithBall.transform.position.x;
        }
        else
        {
            return openent.transform.position.x > GameController.currentGame.playerPieceWithBall.transform.position.x;
        }
    }

    /// <summary>
    /// Beyond the receiver in the attacking direction: a larger x than the receiver for player1,
    /// and a smaller x otherwise.
    /// </summary>
    bool IsBehindPlayerPiece(PlayerPiece openent, PlayerPiece playerPiece)
    {
        if (GameController.currentGame.currentPlayer == GameController.currentGame.player1)
        {
            return openent.transform.position.x > playerPiece.transform.position.x;
        }
        else
        {
            return openent.transform.position.x < playerPiece.transform.position.x;
        }
    }
}
