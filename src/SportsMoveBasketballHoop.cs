/*
 * Moves the hoop among preset positions every 15 seconds. During the last 4 seconds before each
 * move it flashes the backboard's alpha faster and faster as a warning. Each frame it eases the
 * sprite color toward the current target.
 */
using UnityEngine;

public class SportsMoveBasketballHoop : MonoBehaviour
{
	[Header ("Hoops hoopPositions")]
	public Transform[] hoopPositions;
	[Header ("Sprites")]
	public SpriteRenderer spriteRendererBackboard;

	private float timeLastPositionChange;
	private const float maxDurationBeforeTimeChange = 15;
	private int currentIndexPosition = -1;
	private bool isColorFlashEven = false;
	private Color startBackboardColor;
	private Color desiredBackboardColor;
	private float lastTimeColorChanged = 0;

	// Use this for initialization
	void Start ()
	{
		// currentIndexPosition starts at -1, so the first pick always succeeds and sets the timer.
		SetNextRandomPosition ();
		startBackboardColor = spriteRendererBackboard.color;
		desiredBackboardColor = spriteRendererBackboard.color;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Time.time - timeLastPositionChange > maxDurationBeforeTimeChange) {
			SetNextRandomPosition ();
		}
		if (Time.time - timeLastPositionChange > (maxDurationBeforeTimeChange - 4)) {
			float currentCountDown = maxDurationBeforeTimeChange - (Time.time - timeLastPositionChange);
			// The countdown runs from 4 to 0, so the flash interval shrinks from 0.4 s. For
			// example, at 12 s elapsed there are 3 s left, which gives 0.3 s.
			float colorTransitionTime = currentCountDown * 0.1f;
			FlashColor (colorTransitionTime);
		} else {
			desiredBackboardColor = startBackboardColor;
		}
		spriteRendererBackboard.color = Color.Lerp (spriteRendererBackboard.color, desiredBackboardColor, Time.deltaTime * 10);
		
	}

	void SetNextRandomPosition ()
	{
		int newPosition = Random.Range (0, hoopPositions.Length);
		// can't be same as last position
		if (newPosition == currentIndexPosition) {
			// Returning without resetting the timer leaves it past 15 s, so Update tries again
			// next frame until a different index comes up.
			return;
		}
		currentIndexPosition = newPosition;
		transform.position = hoopPositions [currentIndexPosition].position;
		timeLastPositionChange = Time.time;
	}

	void FlashColor (float timeChangeDelay)
	{
		timeChangeDelay = Mathf.Clamp (timeChangeDelay, 0.05f, 10);
		if (Time.time - lastTimeColorChanged > timeChangeDelay) {
			if (isColorFlashEven) {
				desiredBackboardColor = startBackboardColor;
				isColorFlashEven = false;
			} else {
				desiredBackboardColor = startBackboardColor;
				desiredBackboardColor.a = 0.3f;
				isColorFlashEven = true;
			}
			lastTimeColorChanged = Time.time;
		}
	}
}
