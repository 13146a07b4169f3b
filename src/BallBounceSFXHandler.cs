using UnityEngine;

public class BallBounceSFXHandler : MonoBehaviour
{
	private float timeLastCollision = 0.5f;
	public AudioSource[] audioSourceBounce;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	void OnCollisionEnter2D (Collision2D collision2D)
	{
		int randomCollisionIndex = 0;
		// At most one bounce sound per 0.5 seconds; the starting value also keeps bounces silent
		// during the first second.
		if (Time.time - timeLastCollision > 0.5f) {
			// we create a random pitch from 0.8 to 0.9
			randomCollisionIndex = Random.Range (0, audioSourceBounce.Length);
			audioSourceBounce [randomCollisionIndex].pitch = (Random.Range (0.8f, 0.9f));
			
			// we calculate the volume from the velocity of the object collided with
			float vel = collision2D.relativeVelocity.magnitude;
			vel *= 0.1f; // this reduces the speed so the max volume is at 10m/s --> speed * 0.1 = velocity
			// Impact speed sets the volume: 4 m/s gives 0.4, 10 m/s or more gives full volume.
			audioSourceBounce [randomCollisionIndex].volume = Mathf.Clamp01 (vel);
			audioSourceBounce [randomCollisionIndex].Play ();
			timeLastCollision = Time.time;
		}
	}
}
