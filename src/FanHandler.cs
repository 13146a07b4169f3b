/*
 * Pushes each rigidbody in front of the fan along the fan's up axis with a force that falls off
 * with the square of the hit distance and is capped at maxForce.
 */
using UnityEngine;

public class FanHandler : MonoBehaviour
{
    Vector2 originPoint;
    Vector2 directionVector;
    RaycastHit2D[] rayCastHit;

    Rigidbody2D otherRigidBody;

    float radius = 1;
    public float fanPower = 100;
    public float surfaceArea = 1;
    public float forceToApply;
    public float maxForce = 20;
    public float minDistance = 0.1f;
    public float maxDistance = 2.0f;
    public float distance = 0;

    // Use this for initialization
    void Start()
    {
        // Origin and direction are captured once, so moving or rotating the fan after Start
        // doesn't change where it blows.
        directionVector = new Vector2(transform.up.x, transform.up.y);
        originPoint = new Vector2(transform.position.x, transform.position.y);
        directionVector.Normalize();
    }

    // Update is called once per frame
    void Update()
    {
        // Sweeps a circle of radius 1 along the direction with no distance limit and returns every
        // hit.
        rayCastHit = Physics2D.CircleCastAll(originPoint, radius, directionVector);

        for (int i = 0; i < rayCastHit.Length; i++)
        {
            otherRigidBody = rayCastHit[i].rigidbody;

            if (otherRigidBody != null)
            {
                distance = (originPoint - rayCastHit[i].point).magnitude;

                // Example: fanPower 100 and surfaceArea 1 with a hit 5 units away give 100 / 25 =
                // 4; at 2 units it gives 25, which is clamped to 20.
                forceToApply = fanPower / (distance * distance) * surfaceArea;
                forceToApply = Mathf.Clamp(forceToApply, 0, maxForce);

                if (forceToApply > 0)
                {
                    otherRigidBody.AddForce(directionVector * forceToApply);
                }
            }
        }
    }
}
