/*
 * Runs the timed sports match. Start shows the full duration and schedules StartMatch for three
 * seconds later, which starts the clock and sets the game running. Update then counts down each
 * frame, and at zero HandleGameOver picks the highest score and submits it. Outside sports mode
 * the component destroys itself in both Awake and Start.
 */
using UnityEngine;

public class SportsGameHandler : MonoBehaviour
{
	[Header ("SFX")]
	public AudioSource matchStartsAudioSource;
	public AudioSource matchOverAudioSource;
	private float remainingTime = 120;
	private float startingTime;
	private bool isGameOver = false;
	private bool isTimerStarted = false;
	private const int matchDuration = 180; // 3 minutes
	private InGameGuiHandler inGameGuiHandler;

	void Awake ()
	{
		if (GameGlobals.gameMode != GameModes.sports) {
			Destroy (this);
			return;
		}
		inGameGuiHandler = GameObject.FindGameObjectWithTag ("UIRoot").GetComponent<InGameGuiHandler> ();
	}

	// Use this for initialization
	void Start ()
	{
		if (GameGlobals.gameMode != GameModes.sports) {
			Destroy (this);
			return;
		}
		inGameGuiHandler.uiLabelEndlessTimer.text = CGUtils.CovertSecondsToTimeInMinutesSeconds (matchDuration);
		inGameGuiHandler.uiLabelEndlessTimer.enabled = true;
		Invoke ("StartMatch", 3);
		CGUtils.DebugLog ("SportsGameHandler() start done!");
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (isTimerStarted) {
			UpdateRemainingTime ();
		}
	}

	void StartMatch ()
	{
		startingTime = Time.time;
		isTimerStarted = true;
		matchStartsAudioSource.Play ();
		GameGlobals.gameState = GameState.running;
	}

	void UpdateRemainingTime ()
	{
		float elapsedTime = Time.time - startingTime;
		remainingTime = matchDuration - elapsedTime;
		// The clamp keeps the label from showing negative time, so from 180 s elapsed onward it
		// stays at 0.
		remainingTime = Mathf.Clamp (remainingTime, 0, 1000);
		// isGameOver stops game over from running again while the timer keeps updating every
		// frame.
		if (remainingTime <= 0 && !isGameOver) {
			HandleGameOver ();
		}

		inGameGuiHandler.uiLabelEndlessTimer.text = CGUtils.CovertSecondsToTimeInMinutesSeconds (remainingTime);
	}

	void HandleGameOver ()
	{
		GameGlobals.LevelSportsCompleted ();
		matchOverAudioSource.Play ();
		isGameOver = true;
		GameObject winningGameObject = null;
		int bestScore = 0;
		GameObject[] playerGameObjects = GameObject.FindGameObjectsWithTag ("Player");

		for (int i = 0; i < playerGameObjects.Length; i++) {
			int currentPlayerScore = (playerGameObjects [i].GetComponent<PlayerCheckGoal> ().GetPlayerScore ());
			// The comparison is strict, so on a tie the first player found keeps the lead, and if
			// every score is 0 bestScore stays 0.
			if (currentPlayerScore > bestScore) {
				bestScore = currentPlayerScore;
				winningGameObject = playerGameObjects [i];
			}
		}
		GameGlobals.playerScore = bestScore;
		inGameGuiHandler.GetComponent<LeaderboardHandler> ().SendScore ();

	}
}
