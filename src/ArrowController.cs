/*
 * Positions, aims and shows or hides an arrow mesh for the player whose turn it is. While the game
 * is moving a player with the ball or resolving a move, the arrow is parked at a fixed point and
 * turned to a fixed angle for each player. Otherwise it sits at the given point on the ground
 * plane and looks at the opposing goal. Each UpdatePosition call ends by deciding visibility again
 * through ChangeMeshRenderer.
 */
using UnityEngine;
using Flickball.DataModel;


public class ArrowController : MonoBehaviour
{
    public MeshRenderer arrowMesh;

    public Transform goalone;
    public Transform goaltwo;

    /// <summary>
    /// Reads the static GameController.currentGame on each access, so it always follows whichever
    /// game is current.
    /// </summary>
    private Player playerOne
    {
        get { return GameController.currentGame.player1; }
    }

    private Player playerTwo
    {
        get { return GameController.currentGame.player2; }
    }

    void Start()
    {
        // The arrow starts hidden until the first UpdatePosition call decides visibility.
        SetMeshRenderer(false);
    }

    public void UpdatePosition(Vector3 pos)
    {
        if ((GameController.currentGame.state == Game.State.MovingPlayerWithBall) || (GameController.currentGame.state == Game.State.ResolvingMove) )
        {
            transform.position = new Vector3(0f, 0f, -36f);

            if (GameController.currentGame.currentPlayer == playerOne)
            {
                transform.eulerAngles = new Vector3(0f, 90f, 0f);
            }
            else
            {
                transform.eulerAngles = new Vector3(0f, 270f, 0f);
            }
        }
        else
        {
            // Drops the height of pos so the arrow stays on the y = 0 plane.
            transform.position = new Vector3(pos.x, 0f, pos.z);

            // Player one aims at goaltwo and any other player at goalone.
            Transform target = GameController.currentGame.currentPlayer == playerOne
                                   ? goaltwo
                                   : goalone;

            transform.LookAt(target);   
        }

        ChangeMeshRenderer();
    }

    public void ChangeMeshRenderer()
    {
        // Shown on human turns in any state, and on any turn while the ball is moving or a move
        // resolves. Hidden only on non-human turns in other states.
        if (GameController.currentGame.currentPlayer.type == Player.Type.Human ||
            (GameController.currentGame.state == Game.State.MovingPlayerWithBall) ||
            (GameController.currentGame.state == Game.State.ResolvingMove) 
            )
        {
            SetMeshRenderer(true);
        }
        else
        {
            SetMeshRenderer(false);
        }
    }

    public void SetMeshRenderer(bool b)
    {
        arrowMesh.enabled = b;
    }
}
