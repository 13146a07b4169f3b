/*
 * Flips global 2D gravity between 6 units down and 6 units up when something collides with it, at
 * most once per second, and plays its sound if it is not already playing. Update colors the sprite
 * red while gravity points up.
 */
using UnityEngine;

public class TriggerGravityHandler : MonoBehaviour {

	private float lastTimeTriggerHit = 0f;

	private Color triggerClosedDoorColor = Color.red;
	private Color defaultColor;
	private SpriteRenderer spriteRenderer;

	private AudioSource audioSourceTrigger;

	// Use this for initialization
	void Start () {
		spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
		defaultColor = spriteRenderer.color;

		audioSourceTrigger = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {

		// Gravity is global, so every such trigger recolors when any one of them flips it.
		if(Physics2D.gravity.y > 0f)
		{
			spriteRenderer.color = triggerClosedDoorColor;
		}
		else
		{
			spriteRenderer.color = defaultColor;
		}
	}

	void SwitchColor ()
	{
		if(Physics2D.gravity.y > 0f)
		{
			Physics2D.gravity = new Vector2(0f, -6f);
			if(audioSourceTrigger.isPlaying == false)
			{
				audioSourceTrigger.Play();
			}
		}
		else
		{
			Physics2D.gravity = new Vector2(0f, 6f);
			if(audioSourceTrigger.isPlaying == false)
			{
				audioSourceTrigger.Play();
			}
		}
	}

	void OnCollisionEnter2D (Collision2D coll)
	{
		if(Time.time - lastTimeTriggerHit > 1f)
		{
			SwitchColor();

			lastTimeTriggerHit = Time.time;
		}

	}
}
