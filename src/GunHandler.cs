/*
 * Spawns a projectile at spawnPoint and pushes it along that point's right axis every fireRate
 * seconds, starting two seconds after Start. Each shot plays a sound if an AudioSource is
 * attached. The isJustFired flag links Fire to Update, which holds the turret 0.1 units back for
 * 0.1 seconds as recoil.
 */
using UnityEngine;

public class GunHandler : MonoBehaviour
{
    public GameObject cannonBall;
    public GameObject spawnPoint;
    public float force = 100;
    public float fireRate = 1f;

    Vector2 fireDirection;
	AudioSource audioSource;
	Vector3 orgPosition;
	public GameObject turret;
	bool isJustFired = false;

    // Use this for initialization
    void Start()
    {
        // fireRate is read only here, so changing it later doesn't alter the running repeat.
        InvokeRepeating("Fire", 2, fireRate);

        fireDirection.x = spawnPoint.transform.right.x;
        fireDirection.y = spawnPoint.transform.right.y;

		audioSource = GetComponent<AudioSource> ();

		// The recoil offset is measured from this start position, so the turret returns here after
		// each shot.
		orgPosition = turret.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
		if (isJustFired) {
			// The turret kicks 0.1 units back along its right axis while recoiling.
			turret.transform.position = orgPosition - turret.transform.right * 0.1f;
		} else {
			turret.transform.position = orgPosition;
		}
    }

    private void Fire()
    {
        // Each shot creates a new instance, and the prefab must carry a Rigidbody2D for the push.
        GameObject projectile = (GameObject)Instantiate(cannonBall, spawnPoint.transform.position, Quaternion.identity);

        projectile.GetComponent<Rigidbody2D>().AddForce(fireDirection * force);

		if (audioSource != null)
		{
			audioSource.Play();
		}

		isJustFired = true;
		Invoke ("SwitchToNotJustFired", 0.1f);
    }

	private void SwitchToNotJustFired()
	{
		isJustFired = false;
	}
}
