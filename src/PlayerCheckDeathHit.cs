/*
 * Kills the player on contact with a Death or DeathNoFaceChange object while the game is running.
 * A death shakes the camera, spawns a pop effect at a random angle and removes the player 0.1 s
 * later. Once every player is dead, it increments the death counter in PlayerPrefs, saves a
 * screenshot with the screen size and reports the failed level.
 */
using UnityEngine;
using System.IO;

public class PlayerCheckDeathHit : MonoBehaviour {

	public GameObject gameObjectBallPop;

    private CameraHandler cameraHandler;
    private bool isDead = false;
    
	void Awake ()
    {
        cameraHandler = Camera.main.GetComponent<CameraHandler>();
	}


	void Start () {

	}
	
	void Update () {
	
	}

    void OnCollisionEnter2D (Collision2D collision2D) {

        if(collision2D.gameObject.tag == "Death" || collision2D.gameObject.tag == "DeathNoFaceChange")
        {
            // isDead keeps a second contact, arriving before the delayed destroy, from running the
            // routine again.
            if(isDead == false && GameGlobals.gameState == GameState.running)
            {
                DeathRoutine();
            }
        }
    }

    void OnTriggerEnter2D (Collider2D collider2D) {

        if(collider2D.gameObject.tag == "Death" || collider2D.gameObject.tag == "DeathNoFaceChange")
        {
            if(isDead == false && GameGlobals.gameState == GameState.running)
            {
                DeathRoutine();
            }
        }
    }

    void DeathRoutine ()
    {
        // Camera shake
        cameraHandler.ShakeScreen(0.3f, 0.3f);

        // VFX effect on hit
		GameObject go = (GameObject)Instantiate(gameObjectBallPop, this.transform.position, Quaternion.Euler(new Vector3(0f, 0f, Random.Range(0, 360))));

        // Destroy after collision
        Invoke("DestroyThis", 0.1f);

        // Set before the scan so this player already counts as dead; the object is still found by
        // tag because its destruction is delayed.
        isDead = true;

        // Check if all players are dead
        bool allPlayersDead = true; 
        // With one player the scan is skipped and allPlayersDead stays true.
        if(GameGlobals.numberOfPlayers > 1)
        {
            GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
            for(int i=0;i<players.Length;i++)
            {
                if(players[i].GetComponent<PlayerCheckDeathHit>().isDead == false)
                {
                    allPlayersDead = false;
                }
            }
        }
        
        if(allPlayersDead == true)
        {
            PlayerPrefs.SetInt("playerDeathCounter", PlayerPrefs.GetInt("playerDeathCounter") + 1);

            // The main menu shows the last death as its background
            ScreenCapture.CaptureScreenshot(Path.Combine(Application.persistentDataPath, "lastDeath.png"));
            // The screen size at the moment of death is stored next to the screenshot.
            PlayerPrefs.SetInt("LastDeathTextureWidth", Screen.width);
            PlayerPrefs.SetInt("LastDeathTextureHeight", Screen.height);
            PlayerPrefs.Save();

            CGUtils.DebugLog("playerDeathCounter=" + PlayerPrefs.GetInt("playerDeathCounter"));

            // Level failed
            GameGlobals.LevelFailed();
        }
    }

    void DestroyThis ()
    {
        Destroy(this.gameObject);
    }
}
