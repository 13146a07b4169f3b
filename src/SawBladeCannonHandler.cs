/*
 * Fires saw blades from a pool of ten instances created off screen and inactive at Start. Every
 * fireRate seconds Update places the next pooled blade at the cannon and activates it, and one
 * second later launches it along the cannon's right axis and plays the launch sound. Update also
 * sets the isSoonFiring and isJustFired windows that an aiming script reads to freeze its turn and
 * show recoil.
 */
using UnityEngine;

public class SawBladeCannonHandler : MonoBehaviour 
{
    public GameObject bullet;
    public GameObject[] bullets;
    public SawBladeMovementHandler[] sawBladeMovementHandlers;

    float lastFireTime;
    float fireRate = 2.0f;

    int bulletIndex;
    SawBladeMovementHandler currentBullet;

    Vector3 offScreen = new Vector3(0, 1000, 0);

    public AudioSource audioSourceLauncher;
    public AudioSource audioSourceSawBladeDestroyed;

    public bool isSoonFiring = false;
    public bool isJustFired = false;

    public float debugLastFireTime;

    void Start()
    {
        bullets = new GameObject[10];
        sawBladeMovementHandlers = new SawBladeMovementHandler[10];

        for (int i = 0; i < 10; i++)
        {
            bullets[i] = (GameObject)Instantiate(bullet, offScreen, Quaternion.identity);
            sawBladeMovementHandlers[i] = bullets[i].GetComponent<SawBladeMovementHandler>();
            // Each blade shares the cannon's destroyed sound, so it can play it when the blade is
            // retired.
            sawBladeMovementHandlers[i].sawbladeDestroyedAudioSource = audioSourceSawBladeDestroyed;
            bullets[i].SetActive(false);
        }

        // Backdating by one second makes the first blade appear one second after Start instead of
        // two.
        lastFireTime = Time.time - 1.0f;
    }

    void Update()
    {
		if (Time.time - lastFireTime > fireRate)
        {
            currentBullet = sawBladeMovementHandlers[bulletIndex];
            bullets[bulletIndex].transform.position = transform.position;
            bullets[bulletIndex].SetActive(true);
            // Fire acts on currentBullet, which the next cycle replaces, so this one-second delay
            // has to stay shorter than fireRate.
            Invoke("Fire", 1.0f);

            bulletIndex++;

            // Wraps to the start, so the eleventh cycle repositions the first blade even if it is
            // still flying.
            if (bulletIndex > bullets.Length - 1)
            {
                bulletIndex = 0;
            }

            Invoke("PlayLaunchSFX", 1.0f);

            lastFireTime = Time.time;
        }

        // Elapsed + 1 between 1.9 and 2.2 means 0.9 to 1.2 seconds after a blade appears, which
        // brackets the launch at 1.0 second; the recoil window below is 1.0 to 1.1 seconds.
        if (Time.time - lastFireTime + 1.0f > 1.9f && Time.time - lastFireTime + 1.0f < 2.2f)
        {
            isSoonFiring = true;
        }
        else
        {
            isSoonFiring = false;
        }

        if (Time.time - lastFireTime + 1.0f > 2.0f && Time.time - lastFireTime + 1.0f < 2.1f)
        {
            isJustFired = true;
        }
        else
        {
            isJustFired = false;
        }

        debugLastFireTime = (Time.time - lastFireTime);
    }

    private void Fire()
    {
        currentBullet.Fire(transform.right);
    }

    private void PlayLaunchSFX()
    {
        audioSourceLauncher.Play();
    }
}
