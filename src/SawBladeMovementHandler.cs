/*
 * Moves a pooled saw blade in a straight line once Fire is called and retires it on its first hit
 * with anything not tagged Player. From a quarter second after launch, each physics step probes a
 * small circle at the blade's position. A hit on a DestructableObject starts its breakup, and a
 * hit on a Trigger runs its HandleCollision. Any non-player hit plays the destroyed sound and
 * deactivates the blade for reuse.
 */
using UnityEngine;

public class SawBladeMovementHandler : MonoBehaviour 
{
    private bool isFired = false;

    Vector3 movementDirection = new Vector3(0, 1, 0);
    Vector3 tmpPosition;

    float movmentSpeed = 7.0f;

    Vector2 rayCastPosition = new Vector2(0, 0);

    float timeStarted;

    RaycastHit2D rayCastHit2D;

    public AudioSource sawbladeDestroyedAudioSource;

    void Start()
    {
    }

    void Update()
    {
        if (isFired)
        {
            // Movement sets the transform directly, 7 units a second along movementDirection,
            // outside the physics system.
            tmpPosition = transform.position + (movementDirection * (movmentSpeed * Time.deltaTime));
            transform.position = tmpPosition;
        }
    }

    void FixedUpdate()
    {
        // For the first 0.25 seconds after launch no hits are checked, so whatever is near the
        // launch point is ignored.
        if (isFired == true && Time.time - timeStarted > 0.25f)
        {
            rayCastPosition = transform.position;
            // Casts a circle of radius 0.2 for 0.1 units to the right; this cast direction is
            // fixed and doesn't follow movementDirection.
            rayCastHit2D = Physics2D.CircleCast(rayCastPosition, 0.2f, Vector2.right, 0.1f);

            if (rayCastHit2D)
            {
                // A player hit returns early without retiring the blade, so it keeps flying.
                if (rayCastHit2D.collider.gameObject.tag == "Player")
                {
                    return;
                }

                if (rayCastHit2D.collider.gameObject.tag == "DestructableObject")
                {
                    BreakableObstacle breakableObstacle =  rayCastHit2D.collider.gameObject.GetComponent<BreakableObstacle>();
                    if (breakableObstacle != null)
                    {
                        breakableObstacle.OnStartDestroyObject();
                    }
                }
                else if (rayCastHit2D.collider.gameObject.tag == "Trigger")
                {
                    TriggerHandler triggerHandler = rayCastHit2D.collider.gameObject.GetComponent<TriggerHandler>();
                    if (triggerHandler != null)
                    {
                        triggerHandler.HandleCollision();
                    }
                }

                ResetObject();
            }
        } // if
    } // FixedUpdate()

    public void Fire(Vector3 direction)
    {
        // The direction is used as given, so its length scales the speed; the cannon passes
        // transform.right, which has unit length.
        movementDirection = direction;
        timeStarted = Time.time;
        isFired = true;
    }

    private void ResetObject()
    {
        if (sawbladeDestroyedAudioSource != null)
        {
            sawbladeDestroyedAudioSource.Play();
        }

        isFired = false;
        // Deactivating returns the blade to the pool, and the cannon repositions and reactivates
        // it when its turn comes again.
        gameObject.SetActive(false);
    }
} // SawBladeMovementHandler
