/*
 * Blinks an obstacle on and off every switchFrequency seconds, toggling its collider and showing
 * either its original sprite or offStateSprite.
 */
using UnityEngine;

public class OnOffObstacle : MonoBehaviour {

	public bool isOnState = false;
	public float switchFrequency = 1.25f;
	public Sprite offStateSprite;

	private Sprite onStateSprite;
	private Collider2D collider2DObject;
	private SpriteRenderer spriteRenderer;

	void  Awake ()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		// The sprite assigned in the scene is kept as the on-state sprite.
		onStateSprite = spriteRenderer.sprite;
		collider2DObject = GetComponent<Collider2D>();
	}
	

	void  Start ()
	{
		UpdateState();
		InvokeRepeating("SwitchState", switchFrequency, switchFrequency);
	}
	

	void  Update ()
	{
	
	}

	void SwitchState ()
	{
		if(isOnState)
		{
			isOnState = false;
		}
		else
		{
			isOnState = true;
		}

		UpdateState();
	}

	void UpdateState ()
	{
		if(isOnState)
		{
			spriteRenderer.sprite = onStateSprite;
			spriteRenderer.enabled = true;
			collider2DObject.enabled = true;
		}
		else
		{
			if(offStateSprite != null)
			{
				spriteRenderer.sprite = offStateSprite;
			}
			else
			{
				// Without an off sprite the renderer is hidden instead, and the on branch enables
				// it again.
				spriteRenderer.enabled = false;
			}

			collider2DObject.enabled = false;
		}
	}
}
