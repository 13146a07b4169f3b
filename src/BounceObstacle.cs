/*
 * Pushes any colliding object that has a Rigidbody2D along this object's local up axis, at most
 * once every 0.1 seconds; closer hits are only logged.
 */
using UnityEngine;

public class BounceObstacle : MonoBehaviour 
{
    public Vector2 bounceDirection;
    public float forceAmount;
    public bool reBound = true;

    Vector2 force;

    float lastBounce = 0;
    Vector2 velocityFix = Vector2.zero;

    void Start()
    {
    }

    void Update()
    {
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        Rigidbody2D otherRigidbody2D = coll.gameObject.GetComponent<Rigidbody2D>();

        if (otherRigidbody2D != null)
        {
            if (Time.time - lastBounce > 0.1)
            {
                // The direction is re-read from the transform on each hit, so it overrides the
                // inspector value and follows any runtime rotation.
                bounceDirection.x = gameObject.transform.up.x;
                bounceDirection.y = gameObject.transform.up.y;

                if (reBound)
                {                    
                    // In rebound mode the force grows with the incoming vertical speed and is
                    // negated: vertical speed 2 with forceAmount 10 gives up * 10 * (-14), that is
                    // -140 along up.
                    force = bounceDirection * forceAmount * (Mathf.Abs(otherRigidbody2D.velocity.y) * -1 * 7.0f);
                }
                else
                {
                    // Otherwise vertical velocity is zeroed first, so the fixed force gives the
                    // same bounce however fast the body fell; horizontal speed is kept.
                    velocityFix.x = otherRigidbody2D.velocity.x;
                    velocityFix.y = 0;

                    otherRigidbody2D.velocity = velocityFix;
                    force = bounceDirection * forceAmount;
                }                

                otherRigidbody2D.AddForce(force);
                lastBounce = Time.time;
            }
            else
            {
                CGUtils.DebugLog("Bounce was too soon");
            }
        }
    }
}
