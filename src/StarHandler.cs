using UnityEngine;

public class StarHandler : MonoBehaviour
{
	public GameObject sfxStarCollected;
	public TweenScale tweenScale;

	private bool starCollected = false;

	// Use this for initialization
	void Start ()
	{
		// The key is per level name, so a star collected once stays gone on every later load of
		// that level.
		if (PlayerPrefs.HasKey (Levels.GetLoadedLevelName () + "_star")) {
			// destory this star because it has already been collected
			Destroy (gameObject);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// animate out if level is complete
		if (GameGlobals.gameState == GameState.levelCompleted && GameGlobals.levelOutcome == LevelOutcome.success) {
			// This repeats every frame after a win, restarting the tween and destroy until the
			// star is gone.
			tweenScale.Play (true);
			Invoke ("DestroyStar", 0.5f);
		}
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		if (other.gameObject.tag == "Player") {
			// The flag stops further trigger contacts during the half-second shrink from spawning
			// another sound.
			if (!starCollected) {
				starCollected = true;
				Instantiate (sfxStarCollected, transform.position, Quaternion.identity);
				GameGlobals.isStarCollectedOnLevel = true;
				tweenScale.Play (true);
				Invoke ("DestroyStar", 0.5f);
				
			}
		}
	}

	void DestroyStar ()
	{
		Destroy (gameObject);
	}
}
