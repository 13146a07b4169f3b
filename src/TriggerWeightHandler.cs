/*
 * A pressure plate. While anything touches it, its doors are held in the state opposite to the
 * first door's starting state and the plate is red. When contact ends, the doors are returned and
 * the color restored. A sound plays on contact and on release when an AudioSource exists.
 */
using UnityEngine;

public class TriggerWeightHandler : MonoBehaviour {

	public DoorMover[] doorMovers;

	private Color triggerClosedDoorColor = Color.red;
	private Color defaultColor;
	private SpriteRenderer spriteRenderer;

	private bool isDoorClosedInitially = false;
	private AudioSource audioSource; 

	// Use this for initialization
	void Start () {
		spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
		defaultColor = spriteRenderer.color;

		// Only the first door is read, so all doors are treated as starting in its state.
		if(doorMovers.Length > 0 && doorMovers[0] != null)
		{
			isDoorClosedInitially = doorMovers[0].isClosed;
		}

		audioSource = this.gameObject.GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionEnter2D (Collision2D coll)
	{
		// The sound plays only when an AudioSource exists.
		if(audioSource != null)
		{
			if(doorMovers.Length == 0)
			{
				return;
			}
			else
			{
				audioSource.Play();
			}
		}
	}

	void OnCollisionStay2D (Collision2D coll)
	{
		if(doorMovers.Length == 0)
		{
			return;
		}
		else
		{
			for(int i=0;i<doorMovers.Length;i++)
			{
				if(isDoorClosedInitially)
				{
					// Called on every stay step, so the doors receive the command repeatedly while
					// the plate is weighted.
					doorMovers[i].OnSetDoorOpened();
				}
				else
				{
					doorMovers[i].OnSetDoorClosed();
				}
				spriteRenderer.color = triggerClosedDoorColor;
			}
		}
	}

	void OnCollisionExit2D (Collision2D coll)
	{
		if(doorMovers.Length == 0)
		{
			return;
		}
		else
		{
			if(audioSource != null)
			{
				audioSource.Play();
			}
			for(int i=0;i<doorMovers.Length;i++)
			{
				if(isDoorClosedInitially)
				{
					doorMovers[i].OnSetDoorClosed();
				}
				else
				{
					doorMovers[i].OnSetDoorOpened();
				}
				spriteRenderer.color = defaultColor;

			}
		}
	}
}
