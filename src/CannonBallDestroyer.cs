/*
 * Gives a spawned projectile a timed end. After startDestroyCycleAfterSeconds it plays its
 * TweenColor forward as a warning. At destroyAfterSeconds it spawns the explosion object at its
 * own pose and destroys itself. The defaults leave one second of colour change.
 */
using UnityEngine;

public class CannonBallDestroyer : MonoBehaviour
{
    public GameObject explosionObject;
    public float destroyAfterSeconds = 5.0f;
    public float startDestroyCycleAfterSeconds = 4.0f;
    private TweenColor tweenColor;
    // Start is called before the first frame update
    void Start()
    {
        tweenColor = GetComponent<TweenColor>();
        // Both timers are scheduled from Start, so each delay is measured from spawn, not from the
        // other.
        Invoke("StartColorCycle", startDestroyCycleAfterSeconds);
        Invoke("Explode", destroyAfterSeconds);
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void StartColorCycle()
    {
        tweenColor.PlayForward();
    }

    private void Explode()
    {
        Instantiate(explosionObject, gameObject.transform.position, gameObject.transform.rotation);
        Destroy(gameObject);
    }
}
