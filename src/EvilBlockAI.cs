/*
 * Pushes a Rigidbody2D block horizontally in the direction of horisontalInput. The force is
 * clamped to ±50 and applied only after a 3-second delay while speed is under maxSpeed. Entering
 * any trigger other than Flag, Star or DangerDetector reverses the direction. A 0.1-second gap
 * between flips stops one contact from flipping it twice.
 */
using UnityEngine;

public class EvilBlockAI : MonoBehaviour
{
    public float horisontalInput = 1f;

    public bool isInitalInputPressed = false;
    public float forceApplied = 700f;
    public float maxSpeed = 1.5f;
    private Vector2 forceVector = new Vector2(0, 0);

    private Rigidbody2D rigidBody2D;
    private GameObject player;
    bool aiStarted = false;
    float lastTriggerHitTime;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        rigidBody2D = GetComponent<Rigidbody2D>();
        Invoke("StartLevel", 3.0f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    void FixedUpdate()
    {
        float appliedForce = forceApplied;

        // When pushing against the current motion, spin is cleared so the turn happens faster.
        // With the default force, 700 * ±1 always clamps to ±50.
        if (horisontalInput * rigidBody2D.velocity.x < 0f)
        {
            rigidBody2D.angularVelocity = 0;

            forceVector.x = horisontalInput * appliedForce;

            forceVector.x = Mathf.Clamp(forceVector.x, -50, 50);
        }
        else
        {
            forceVector.x = horisontalInput * appliedForce;
            forceVector.x = Mathf.Clamp(forceVector.x, -50, 50);
        }
            

        // With maxSpeed 1.5, any falling faster than 1.5 units/s also stops the push.
        if (rigidBody2D.velocity.sqrMagnitude < maxSpeed * maxSpeed && aiStarted)
        {

            rigidBody2D.AddForce(forceVector);
        }
            

    }


    void StartLevel()
    {
        aiStarted = true;
    }

    private void OnTriggerEnter2D(Collider2D collider2D)
    {
        if (collider2D.tag =="Flag")
        {
            return;
        }
        if (collider2D.tag == "Star")
        {
            return;
        }
        if (collider2D.tag == "DangerDetector")
        {
            return;
        }

        // Hits less than 0.1 s apart, such as touching two colliders at once, cause only one
        // reversal.
        if ((Time.time > lastTriggerHitTime + 0.1f))
        {
            // Any value other than exactly 1, for example 0.5 set in the inspector, becomes 1 on
            // the first hit.
            if (horisontalInput == 1f)
            {
                horisontalInput = -1f;
            }
            else
            {
                horisontalInput = 1f;
            }
            lastTriggerHitTime = Time.time;
            CGUtils.DebugLog("Trigger hit detected");
        }

        
    }
}
