/*
 * A switch that toggles its doors when hit. Each hit, at most once per second, plays a sound,
 * calls OnHittrigger on every DoorMover and flips the switch's own closed flag, which colors it
 * red while closed. The flag starts from the first door's isClosed.
 */
using UnityEngine;

public class TriggerHandler : MonoBehaviour {

	public DoorMover[] doorMovers;

	private float lastTimeTriggerHit = 0f;

	private Color triggerClosedDoorColor = Color.red;
	private Color defaultColor;
	private SpriteRenderer spriteRenderer;

	private bool isDoorClosed = false;
	private AudioSource audioSource;

	// Use this for initialization
	void Start () {
		spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
		defaultColor = spriteRenderer.color;

		if(doorMovers.Length > 0 && doorMovers[0] != null)
		{
			isDoorClosed = doorMovers[0].isClosed;
		}
		SetDoorColor();

		audioSource = this.gameObject.GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void SetDoorColor ()
	{
		if(isDoorClosed)
		{
			spriteRenderer.color = triggerClosedDoorColor;
		}
		else
		{
			spriteRenderer.color = defaultColor;
		}
	}

	void SwitchClosedOpen ()
	{
		if(isDoorClosed)
		{
			isDoorClosed = false;
		}
		else
		{
			isDoorClosed = true;
		}
	}

	/// <summary>
	/// Can also be called directly, outside a collision.
	/// </summary>
	public void HandleCollision ()
	{
		// With no doors the hit does nothing: no sound and no cooldown.
		if(doorMovers.Length == 0)
		{
			return;
		}

		if(Time.time - lastTimeTriggerHit > 1f)
		{
			audioSource.Play();

			for(int i=0;i<doorMovers.Length;i++)
			{
				doorMovers[i].OnHittrigger();
			}
			SwitchClosedOpen();
			SetDoorColor();

			lastTimeTriggerHit = Time.time;
		}
	}

	void OnCollisionEnter2D (Collision2D coll)
	{
		HandleCollision();
	}
}
