/*
 * Drives the AI side's piece moves during the Moving state. Each move picks one own piece, makes
 * it kinematic, carries it at carryHeight toward a target, then hands it back to physics. With the
 * ball, pieces step toward the side the player advances to; without it, the first move may block
 * the ball carrier, and later moves cover opponents or step back. Untimed phases end after one
 * move, while timed phases repeat moves, pausing for a difficulty-based time between them, until
 * the countdown reaches zero.
 */
using UnityEngine;
using Flickball.DataModel;
using System.Collections.Generic;

public class MovingAI : MonoBehaviour {

    public PieceMovingInterface movingInterface;
    public float averageMoveDistance;
    public float moveSpeed;
    public float maxMoveTime;

    bool _moving = false;
	PlayerPiece _piece;
    Vector3 _pieceStartPos;
    Vector3 _pieceTargetPos;
    /// <summary>
    /// Carried path position before GetValidPosition adjusts it; Update advances this value and
    /// writes only the adjusted copy to the transform.
    /// </summary>
    Vector3 _pieceCurrentPos;

    float _startTime;

    bool _oneMoveDone = false;

    float _moveStartTime = 0;

    bool _wait = false;
    float _waitStartTime;
    float _waitTime;

    /// <summary>
    /// Per-phase memory of pieces already carried and opponents already marked, so covering moves
    /// pick neither again. Reset empties both.
    /// </summary>
    List<PlayerPiece> _playersAlreadyMoved;
    List<PlayerPiece> _playersCovered;

	void Start () {
        Reset();
	}

    /// <summary>
    /// Start calls this once, and it has to run before the first move is set up because it creates
    /// both lists. In a timed phase, moveTimeLeft starts at 0 until Update recomputes it.
    /// </summary>
    public void Reset() 
    {
        GameController.currentGame.moveTimeLeft = GameController.IsMovementTimed() ? 0 : movingInterface.movementTime;
        _moving = false;
        _piece = null;
        _startTime = Time.time;
        _oneMoveDone = false;
        _wait = false;

        if (_playersAlreadyMoved == null)
        {
            _playersAlreadyMoved = new List<PlayerPiece>();
        }
        if (_playersCovered == null)
        {
            _playersCovered = new List<PlayerPiece>();
        }

        _playersAlreadyMoved.Clear();
        _playersCovered.Clear();
    }

	void Update () {
        if (GameController.currentGame != null &&
            GameController.currentGame.state == Game.State.Moving)
        {
            if (GameController.IsMovementTimed()) 
            {
                // Counts down in whole seconds. With movementTime 10, after 3.4 s this is (int)7.6
                // = 7, and it reaches 0 once more than 10 s have passed, which calls MovementDone
                // whether or not a piece is being carried.
                GameController.currentGame.moveTimeLeft = (int)(movingInterface.movementTime + 1 - (Time.time - _startTime));
                if (GameController.currentGame.moveTimeLeft <= 0) {
                    GameController.MovementDone();
                }
            }

            if (_wait)
            {
                if (Time.time - _waitStartTime > _waitTime)
                {
                    _wait = false;
                }
            }
            else if (_moving)
            {
                // Distance is measured in 3D while the piece is held at carryHeight, so the
                // threshold scales with carryHeight. maxMoveTime ends the carry if the target is
                // never reached.
                if (Vector3.Distance(_piece.transform.position, _pieceTargetPos) < movingInterface.carryHeight*1.1f || Time.time - _moveStartTime > maxMoveTime)
                {   
                    // Hands the piece back to physics: stops its motion, restores its default
                    // rotation, lifts the rotation freeze set at move start, and wakes the
                    // rigidbody.
                    _piece.rigidbody.isKinematic = false;
                    _piece.rigidbody.velocity = Vector3.zero;
                    _piece.rigidbody.angularVelocity = Vector3.zero;
                    _piece.transform.localRotation = _piece.GetDefaultRotation();
                    _piece.rigidbody.constraints = RigidbodyConstraints.None;
                    _piece.rigidbody.WakeUp();
                    _moving = false;

                    // Untimed, one move ends the phase. Timed, the AI pauses, and a later Update
                    // sets up another move.
                    if (!GameController.IsMovementTimed())
                    {
                        GameController.MovementDone();
                    }
                    else
                    {
                        _wait = true;
                        _waitStartTime = Time.time;
                        _waitTime = CalculateWaitTime();
                    }
                }
                else
                {
                    // Steps moveSpeed × deltaTime along the horizontal direction to the target
                    // while holding the height at carryHeight.
                    Vector3 direction = new Vector3(_pieceTargetPos.x - _pieceCurrentPos.x, 0,_pieceTargetPos.z - _pieceCurrentPos.z).normalized;
                    _pieceCurrentPos = new Vector3(_pieceCurrentPos.x, movingInterface.carryHeight, _pieceCurrentPos.z) + direction * moveSpeed * Time.deltaTime;
                    _piece.transform.position = movingInterface.GetValidPosition(_pieceCurrentPos);
                }
            }
            else
            {
                // Plays offence when the current player owns the ball carrier, and defence
                // otherwise.
                if (GameController.currentGame.playerPieceWithBall.player == GameController.currentGame.currentPlayer)
                {
                    SetupOffensiveMove();
                }
                else
                {
                    SetupDefensiveMove();
                }
                // Kinematic with rotation frozen, so physics does not push or tip the piece while
                // it is placed directly each frame.
                _piece.rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
                _piece.rigidbody.isKinematic = true;
                _moving = true;
                _oneMoveDone = true;
                _moveStartTime = Time.time;
                _pieceCurrentPos = _piece.transform.position;
            }
        }
	}

    /// <summary>
    /// Pause between timed moves: up to 3 s on Easy, 2 s on Normal and 1 s on Hard; any other
    /// difficulty does not wait.
    /// </summary>
    float CalculateWaitTime()
    {
        switch (GameController.currentGame.difficulty)
        {
            case Game.Difficulty.Easy:
                return Random.value*3;
            case Game.Difficulty.Normal:
                return Random.value * 2;
            case Game.Difficulty.Hard:
                return Random.value;
            default:
                return 0;
        }
    }

    void SetupOffensiveMove() {
        bool horizontalIsPositive = GameController.currentGame.currentPlayer == GameController.currentGame.player1;
        _piece = PickOffensivePlayer();
        _playersAlreadyMoved.Add(_piece);

        // Step averageMoveDistance toward +x for player1 (otherwise -x) only if that point is in
        // bounds, else stay. Then jitter by up to ±5 in z and ±averageMoveDistance/2 in x: with
        // 10, the piece lands 5 to 15 ahead.
        _pieceTargetPos = _piece.transform.position;
        if (!PlayingField.IsOutOfBounds(_piece.transform.position + 
            averageMoveDistance*(horizontalIsPositive ? Vector3.right : Vector3.left)))
        {
            _pieceTargetPos = _piece.transform.position + averageMoveDistance*
                (horizontalIsPositive ? Vector3.right : Vector3.left);
        }
        _pieceTargetPos = _pieceTargetPos + Vector3.forward * (Random.value * 10 - 5) + 
            Vector3.right * (Random.value * averageMoveDistance-averageMoveDistance/2);

    }

    PlayerPiece PickOffensivePlayer()
    {
        return PickRandomPlayer(GameController.GetCurrentPlayerPieces());
    }

    /// <summary>
    /// Only the phase's first move can block, because Update sets _oneMoveDone after each setup.
    /// Later moves that pass the roll cover an opponent instead, and failed rolls step a random
    /// piece back.
    /// </summary>
    void SetupDefensiveMove() {
        if (DoBlockMove())
        {
            if (!_oneMoveDone)
            {
                SetupBlockingMove();
            }
            else
            {
                SetupCoveringMove();
            }
        }
        else
        {
            SetupRandomBackwardMove();
        }
    }

    /// <summary>
    /// The block roll always passes on Hard, 60% of the time on Normal and 30% on Easy.
    /// </summary>
    bool DoBlockMove()
    {
        if (GameController.currentGame.difficulty == Game.Difficulty.Hard)
        {
            return true;
        }
        if (GameController.currentGame.difficulty == Game.Difficulty.Normal && Random.value < 0.6f)
        {
            return true;
        }
        if (GameController.currentGame.difficulty == Game.Difficulty.Easy && Random.value < 0.3f)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Takes the three current-player pieces nearest the ball carrier, with ties keeping the
    /// earlier piece. It moves a random one of them to minBallDistance from the carrier, on the
    /// line toward (∓bounds.x/2, 0, 0) at the end opposite the player's advance. For player1 with
    /// bounds.x 100 and the carrier at (10, 0, 0), the target is (10 - minBallDistance, 0, 0).
    /// </summary>
    void SetupBlockingMove()
    {
        bool horizontalIsPositive = GameController.currentGame.currentPlayer == GameController.currentGame.player1;
        List<PlayerPiece> playerPieces = new List<PlayerPiece>(GameController.GetCurrentPlayerPieces());
        List<PlayerPiece> pieces = new List<PlayerPiece>();
        Vector3 ballPosition = GameController.currentGame.playerPieceWithBall.transform.position;
        while (pieces.Count < 3)
        {
            PlayerPiece closestPiece = null;
            foreach (PlayerPiece playerPiece in playerPieces)
            {
                if (closestPiece == null ||
                    Vector3.Distance(playerPiece.transform.position, ballPosition) <
                    Vector3.Distance(closestPiece.transform.position, ballPosition))
                {
                    closestPiece = playerPiece;
                }
            }
            pieces.Add(closestPiece);
            playerPieces.Remove(closestPiece);
        }
        _piece = pieces[Random.Range(0, pieces.Count)];
        _playersAlreadyMoved.Add(_piece);
        _pieceTargetPos = GameController.currentGame.playerPieceWithBall.transform.position +
            ((PlayingField.instance.bounds.x / 2) * (horizontalIsPositive ? Vector3.left : Vector3.right) -
            GameController.currentGame.playerPieceWithBall.transform.position).normalized * movingInterface.minBallDistance;
    }

    /// <summary>
    /// Chooses an uncovered opponent in the current player's back half (x &lt; 0 for player1, x
    /// &gt; 0 otherwise) and marks it covered. It then sends the nearest own piece not yet moved
    /// this phase to a point 2 units from that opponent, toward the ball. With no opponent left to
    /// cover, it makes a backward move instead.
    /// </summary>
    void SetupCoveringMove()
    {
        bool horizontalIsPositive = GameController.currentGame.currentPlayer == GameController.currentGame.player1;
        List<PlayerPiece> playerPieces = new List<PlayerPiece>();
        foreach (PlayerPiece playerPiece in GameController.GetOpenentPlayerPieces())
        {
            if (!_playersCovered.Contains(playerPiece) && 
                (horizontalIsPositive ? playerPiece.transform.position.x < 0 : playerPiece.transform.position.x > 0))
            {
                playerPieces.Add(playerPiece);
            }
        }
        if (playerPieces.Count == 0)
        {
            SetupRandomBackwardMove();
            return;
        }
        PlayerPiece opponentToCover = playerPieces[Random.Range(0, playerPieces.Count)];
        _playersCovered.Add(opponentToCover);
        PlayerPiece nearestPlayer = null;
        // The moved-check sits inside the distance test, so the loop ends with the closest piece
        // among those not yet moved.
        foreach (PlayerPiece playerPiece in GameController.GetCurrentPlayerPieces())
        {
            if ((nearestPlayer == null ||
                    Vector3.Distance(opponentToCover.transform.position, playerPiece.transform.position) <
                    Vector3.Distance(opponentToCover.transform.position, nearestPlayer.transform.position)))
            {
                if (!_playersAlreadyMoved.Contains(playerPiece))
                {
                    nearestPlayer = playerPiece;
                }
            }
        }
        _piece = nearestPlayer;
        _playersAlreadyMoved.Add(_piece);
        _pieceTargetPos = opponentToCover.transform.position +
            (GameController.GetBall().transform.position - opponentToCover.transform.position).normalized * 2;
    }

    /// <summary>
    /// Mirror of the offensive move: steps averageMoveDistance toward the end opposite the player's
    /// advance if that point is in bounds. It then adds the same random spread of ±5 in z and
    /// ±averageMoveDistance/2 in x.
    /// </summary>
    void SetupRandomBackwardMove()
    {
        bool horizontalIsPositive = GameController.currentGame.currentPlayer == GameController.currentGame.player1;
        _piece = PickDefensivePlayer();
        _playersAlreadyMoved.Add(_piece);

        _pieceTargetPos = _piece.transform.position;
        if (!PlayingField.IsOutOfBounds(_piece.transform.position +
            averageMoveDistance * (horizontalIsPositive ? Vector3.left : Vector3.right)))
        {
            _pieceTargetPos = _piece.transform.position + averageMoveDistance *
                (horizontalIsPositive ? Vector3.left : Vector3.right);
        }
        _pieceTargetPos = _pieceTargetPos + Vector3.forward * (Random.value * 10 - 5) +
            Vector3.right * (Random.value * averageMoveDistance - averageMoveDistance / 2);
    }

    PlayerPiece PickDefensivePlayer()
    {
        return PickRandomPlayer(GameController.GetCurrentPlayerPieces());
    }

    /// <summary>
    /// Resamples until the pick is not the piece holding the ball.
    /// </summary>
    PlayerPiece PickRandomPlayer(List<PlayerPiece> playerPieces)
    {
        PlayerPiece player;
        do
        {
            player = playerPieces[Random.Range(0, playerPieces.Count)];
        } while (player == GameController.currentGame.playerPieceWithBall);
        return player;
    }

    /// <summary>
    /// Returns the current-player piece nearest to position, where strict &lt; keeps the earlier
    /// piece on ties; an empty list yields null.
    /// </summary>
    PlayerPiece PickClosestPlayer(Vector3 position)
    {
        PlayerPiece piece = null;
        foreach (PlayerPiece playerPiece in GameController.GetCurrentPlayerPieces())
        {
            if (piece == null || Vector3.Distance(playerPiece.transform.position, position) <
                Vector3.Distance(piece.transform.position, position))
            {
                piece = playerPiece;
            }
        }
        return piece;
    }
}
