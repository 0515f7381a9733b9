/*
 * Adds frame time to the current game's time while running is set, and ends the game once a
 * minutes limit is passed; Begin zeroes and starts it.
 */
using UnityEngine;

public class GameClock : MonoBehaviour
{
	private static GameClock _instance;
	public bool running;
	void Start()
	{
		if( _instance != null ) {
			Debug.LogWarning("Two gameclocks found. There should only be one.");
		}
		_instance = this;
	}
	
	void Update()
	{
		if( running && GameController.currentGame != null ) {
            GameController.currentGame.time += Time.deltaTime;
            // With an amount of 5, a time of 301 seconds is 5.02 minutes and ends the game.
            if ( GameController.currentGame.endGameCondition == Flickball.DataModel.Game.EndGameCondition.Minutes && (GameController.currentGame.time / 60.0f) > GameController.currentGame.endGameConditionAmount ) {
                MasterController.EndGame();
            }
        }
	}
	
	public static void Begin()
	{
		Reset();
		Resume();
	}
	
	public static void Stop()
	{
		_instance.running = false;
	}
	
	public static void Resume()
	{
		_instance.running = true;
	}
	
	public static void Reset()
	{
        GameController.currentGame.time = 0f;
	}
	
}
