/*
 * Swaps the looping intro track for the main track at the first player input and then adjusts the
 * main track by mode. In endless mode its pitch rises as the end time nears, and in survivor mode
 * it speeds up every 20 seconds after the first 30. Intro volume eases toward 0.5 while the game
 * is running, and the main track fades out once the level is completed.
 */
using UnityEngine;

public class MusicHandler : MonoBehaviour 
{
    PlayerInput playerInput;

    public AudioSource audioSourceLoopingIntroMusic;
    public AudioSource audioSourceMainMusic;

    void Start()
    {
        playerInput = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerInput>();

        if (GameGlobals.gameMode == GameModes.survivor)
        {
            InvokeRepeating("SpeedUpMusic", 30, 20);
        }
    }

    void Update()
    {
        // The swap happens once, because afterward the intro is no longer playing; on that frame
        // the endless pitch branch is skipped.
        if (audioSourceLoopingIntroMusic.isPlaying == true && GameGlobals.isInitalInputPressed)
        {
            audioSourceLoopingIntroMusic.Stop();
            audioSourceMainMusic.Play();
        }
        else if (GameGlobals.gameMode == GameModes.endless)
        {
            float timLeft = GameGlobals.endTime - Time.time;

            // Example: 7 seconds left gives pitch 1.15 and 3 seconds left gives 1.25, while more
            // than 10 restores 1.0.
            if (timLeft < 10)
            {                
                if (timLeft < 10.0f)
                {
                    audioSourceMainMusic.pitch = 1.15f;
                }

                if (timLeft < 5.0f)
                {
                    audioSourceMainMusic.pitch = 1.25f;
                }
            }
            else
            {
                audioSourceMainMusic.pitch = 1.0f;
            }
        }

        if (GameGlobals.gameState == GameState.running)
        {
            audioSourceLoopingIntroMusic.volume = Mathf.Lerp(audioSourceLoopingIntroMusic.volume, 0.5f, Time.deltaTime * 0.4f);
        }
        else if (GameGlobals.gameState == GameState.levelCompleted)
        {
            audioSourceMainMusic.volume = Mathf.Lerp(audioSourceMainMusic.volume, 0.0f, Time.deltaTime * 1.0f);
        } 
    } // Update()

    void SpeedUpMusic()
    {
        // Each step adds 0.025 within 1.0 to 1.5, so from 1.0 the cap is reached on the 20th step,
        // about 30 + 19 * 20 = 410 seconds in.
        audioSourceMainMusic.pitch += 0.025f;
        audioSourceMainMusic.pitch = Mathf.Clamp(audioSourceMainMusic.pitch, 1.0f, 1.5f);
    }
}
