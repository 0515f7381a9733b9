/*
 * Spins this piece while its side is the current game's current player, and eases it back to its
 * starting rotation otherwise. Each frame, Update picks player1 or player2 of
 * GameController.currentGame by the player field, compares it with currentPlayer, and flips
 * between two states. Nothing moves while no game exists.
 */
using Flickball.DataModel;
using UnityEngine;

public class AnimatedPlayerPieceForGUI : MonoBehaviour
{
    public Player player;
    public float rotateSpeed;
    public float resetSpeed;
    public enum Player { Player1, Player2 };
    enum State { Unselected, Selected };
    private State _state;
    private Quaternion _startRotation;

    State state { get { return _state; } set { _state = value; } }

    // Use this for initialization
    void Start()
    {
        _startRotation = transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameController.currentGame != null)
        {
            switch (state)
            {
                case State.Selected:
                    var euler = transform.rotation.eulerAngles;
                    // Turns the piece about the y axis at rotateSpeed degrees per second, so the
                    // spin speed does not depend on the frame rate.
                    transform.rotation = Quaternion.Euler(euler.x, euler.y + rotateSpeed * Time.deltaTime, euler.z);

                    if (GameController.currentGame.currentPlayer != (player == Player.Player1 ? GameController.currentGame.player1 : GameController.currentGame.player2))
                        state = State.Unselected;

                    break;
                case State.Unselected:
                    // Each frame this closes the fraction resetSpeed of the remaining gap. For
                    // example, 0.1 removes ten percent of what is left, so the piece slows as it
                    // nears the start.
                    transform.rotation = Quaternion.Lerp(transform.rotation, _startRotation, resetSpeed);
                    if (GameController.currentGame.currentPlayer == (player == Player.Player1 ? GameController.currentGame.player1 : GameController.currentGame.player2))
                        state = State.Selected;
                    break;
            }
        }
    }
}
