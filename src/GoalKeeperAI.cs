/*
 * While the game is in the Shooting state, sways the opponent goalkeeper along z around its base
 * spot using three summed sine waves, with frequencies drawn afresh for each shot. It eases the
 * keeper in from where it stands over blendTime seconds, then places it directly each frame.
 * Leaving Shooting clears _started, so the next shot rolls new frequencies and restarts the blend.
 */
using UnityEngine;
using Flickball.DataModel;

public class GoalKeeperAI : MonoBehaviour {

    public float blendTime;

    bool _started = false;
    float _startTime;

    float _frequency1, _frequency2, _frequency3;

    void Start () {
	}
	
	void Update () {
        if (GameController.currentGame != null &&
            GameController.currentGame.state == Game.State.Shooting)
        {
            if (!_started)
            {
                _frequency1 = Random.value * 3 + 1;
                _frequency2 = Random.value * 3 + 2;
                _frequency3 = Random.value * 3 + 3;
                _startTime = Time.time;
                _started = true;
            }

            // The average of three sines stays in [-1, 1], so the offset reaches at most half of
            // goalArea.y on either side of the base spot.
            float factor = (Mathf.Sin(Time.time*_frequency1) + Mathf.Sin(Time.time*_frequency2) + Mathf.Sin(Time.time*_frequency3))/3;
            Vector3 goalKeeperPosition = PlayingField.GetGoalKeeperPosition(GameController.GetOponentGoalKeeper().player) +
                new Vector3(0,0,factor*PlayingField.instance.goalArea.y/2f);
            GameController.GetOponentGoalKeeper().rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
            if (Time.time - _startTime < blendTime)
            {
                // Lerps from the current position, not the start, with a fraction rising from 0 to
                // 1. With blendTime 1, a frame at 0.5 s closes half the remaining gap, so the
                // keeper eases in without a jump.
                float blendFactor = (Time.time - _startTime) / blendTime;
                GameController.GetOponentGoalKeeper().transform.position = Vector3.Lerp(GameController.GetOponentGoalKeeper().transform.position, 
                    goalKeeperPosition, blendFactor); 
            }
            else
            {
                GameController.GetOponentGoalKeeper().transform.position = goalKeeperPosition;
            }
        }
        else if (_started)
        {
            _started = false;
        }
	}
}
