/*
 * On touching a Flag while the game is running, either completes the level or, in endless mode,
 * extends the time. It plays the matching sound and starts the flag's animation.
 */
using UnityEngine;

public class PlayerCheckFlagHit : MonoBehaviour {

    public AudioSource audioSourceLevelCompleted;
    public AudioSource audioSourceTimeExtended;

    void Start () {
	
	}
	
	void Update () {
	
	}

    void OnTriggerEnter2D (Collider2D other) {
        if((other.gameObject.tag == "Flag") && GameGlobals.gameState == GameState.running) 
        {
            // To avoid trigger 2 times
            other.enabled = false;

            if(GameGlobals.gameMode == GameModes.endless)
            {
                // A sound that is already playing is left running rather than restarted.
                if(audioSourceTimeExtended.isPlaying == false)
                {
                    audioSourceTimeExtended.Play();
                }
                
                // Level
                GameGlobals.TimeExtended();
            }
            else
            {
                if(audioSourceLevelCompleted.isPlaying == false)
                {
                    audioSourceLevelCompleted.Play();
                }
                
                // Level
                GameGlobals.LevelCompleted();
            }

            // The flag object must carry a FlagAnimationHandler.
            other.gameObject.GetComponent<FlagAnimationHandler>().StartAnimation();
        }
    }
}
