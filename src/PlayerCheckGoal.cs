/*
 * Scores goals when this object enters a GoalDetector and then a GoalBottomDetector under the same
 * root object. A goal is worth 3 if the last BasketBallRimDetector collision was more than 1.5 s
 * earlier, and 2 otherwise. Further goals are ignored for 2 s after one scores.
 * SetUIHandlerPlayerScore must be called before the first goal.
 */
using UnityEngine;

public class PlayerCheckGoal : MonoBehaviour {

    [Header("SFX")]
    public AudioSource audioSourceScore;

    int collisionLastInstanceID;
    bool passedFirstGoalDetector = false;
    float timeLastGoalScored = 0f;
    int playerScore;
    float timeLastHitRim = 0f;

    UIHandlerPlayerScore uiHandlerPlayerScore;

    void Start () {
	}

	void Update () {
	}

    void OnCollisionEnter2D (Collision2D collision2D)
    {
        if(collision2D.gameObject.tag == "BasketBallRimDetector")
        {
            timeLastHitRim = Time.time;
        }
    }

    void OnTriggerEnter2D (Collider2D otherCollider)
    {
        if(GameGlobals.gameState != GameState.running)
        {
            return;
        }
        if(Time.time - timeLastGoalScored < 2f)
        {
            return;
        }

        // The root's instance ID ties the top and bottom detectors to the same goal.
        int id = otherCollider.transform.root.GetInstanceID();

        // If this is goal detector then store ID and bool         
        if(otherCollider.gameObject.tag == "GoalDetector")
        {
            // Store instance id if not the same
            if(id != collisionLastInstanceID)
            {
                ResetGoalDetection(id);
                passedFirstGoalDetector = true;
            }
        }
        else 
        if(otherCollider.gameObject.tag == "GoalBottomDetector")
        {
            // A bottom hit without a preceding top hit on the same root, such as an entry from
            // below, just clears the state.
            if(id == collisionLastInstanceID && passedFirstGoalDetector == true)
            {
                int scoreAmount = 2;
                // Example: a rim hit at 10.0 s and a goal at 11.0 s are 1.0 s apart, which gives 2
                // points. With no rim hit yet, timeLastHitRim is still 0, so a goal usually gives
                // 3.
                if(Time.time - timeLastHitRim > 1.5f)
                {
                    scoreAmount = 3;
                }

                playerScore += scoreAmount;
                uiHandlerPlayerScore.SetScore(playerScore, scoreAmount);
                audioSourceScore.Play();

                // Reset last goal time
                timeLastGoalScored = Time.time;
                ResetGoalDetection(0);
            }
            else
            {
                ResetGoalDetection(0);
            }
        }
    }

    void ResetGoalDetection(int newInstanceID)
    {
        collisionLastInstanceID = newInstanceID;
        passedFirstGoalDetector = false;
    }

    public void SetUIHandlerPlayerScore (UIHandlerPlayerScore uiHandlerPlayerScore_)
    {
        uiHandlerPlayerScore = uiHandlerPlayerScore_;
    }
    
    public int GetPlayerScore()
    {
        return playerScore;
    }
}
