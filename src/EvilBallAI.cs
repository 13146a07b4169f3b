/*
 * Rolls a Rigidbody2D ball toward the first Player-tagged object. Update picks a direction from
 * the x positions and ramps the input toward ±1 at 1 per second. FixedUpdate turns that input into
 * a horizontal force clamped to ±50. The force is applied only after a 3-second start delay and
 * only while the ball is below maxSpeed.
 */
using UnityEngine;

public class EvilBallAI : MonoBehaviour
{
    private float horisontalInput = 0;

    public bool isInitalInputPressed = false;
    public float forceApplied = 700f;
    public float maxSpeed = 10f;
    private Vector2 forceVector = new Vector2(0, 0);

    private float inputLastFrame = 0;
    private Rigidbody2D rigidBody2D;
    private GameObject player;
    bool aiStarted = false;

    // Start is called before the first frame update
    void Start()
    {
        // Only one player is looked up, at Start. If it is destroyed, input stays 0 and no force
        // results.
        player = GameObject.FindGameObjectWithTag("Player");
        rigidBody2D = GetComponent<Rigidbody2D>();
        Invoke("StartLevel", 3.0f);
    }

    // Update is called once per frame
    void Update()
    {
        float input = 0;

        if (player != null)
        {
            if (gameObject.transform.position.x > player.transform.position.x)
            {
                input = -1;
            }
            else
            {
                input = 1;
            }
        }
        
        if (inputLastFrame != input)
        {
            // Reversing direction restarts the ramp from 0. Because 700 * input hits the ±50 clamp
            // at input of about 0.07, the ramp only softens the first 0.07 s or so.
            horisontalInput = 0;
        }
        horisontalInput = Mathf.MoveTowards(horisontalInput, input, Time.deltaTime * 1.0f);
        if (Mathf.Abs(horisontalInput) > 0)
        {
            // Set once input is nonzero; nothing here clears it.
            isInitalInputPressed = true;
        }

        inputLastFrame = input;
    }

    void FixedUpdate()
    {
        float appliedForce = forceApplied;
        
        // When the input opposes the current motion, spin is zeroed so the push can turn the ball
        // sooner. The force is computed the same way in both branches.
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
            

        // Comparing squared values avoids a square root. The cap counts vertical speed too, so no
        // push is added while falling fast.
        if (rigidBody2D.velocity.sqrMagnitude < maxSpeed * maxSpeed && aiStarted)
        {

            rigidBody2D.AddForce(forceVector);
        }
            

    }


    void StartLevel()
    {
        aiStarted = true;
    }
}
