/*
 * Moves an object back and forth between its starting local position and endPosition, beginning
 * startDelay seconds after Start. Each frame it eases the local position toward the current target
 * with Vector2.SmoothDamp, keeping one velocity across frames, and picks a new target on arrival.
 * With a Rigidbody2D the step goes through MovePosition; without one it is written to the
 * transform directly.
 */
using UnityEngine;

public class MovableObstacleNoTween : MonoBehaviour {

	public float speed = 0.5f;
	public Vector2 endPosition;
    private Vector2 startPosition;
    private Vector3 position = Vector3.zero;
    private Vector2 position2D = Vector2.zero;
    private Transform playerTransform;
    private bool movingForward = true;

    private Rigidbody2D rigidbody2d;

    public float dampingFactor = 0.1f;
    private Vector2 velocity = Vector2.zero;
    private Vector2 tmpEndPosition = Vector2.zero;

    public float startDelay = 0f;
    private bool isActive;

    private void Awake()
    {
        this.rigidbody2d = GetComponent<Rigidbody2D>();
    }


    void  Start ()
	{
	    startPosition = new Vector2(transform.localPosition.x, transform.localPosition.y);
        playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
	    tmpEndPosition = endPosition;

	    // Update stays idle until Activate runs startDelay seconds later.
	    Invoke("Activate", startDelay);
    }

    private void Activate()
    {
        isActive = true;
    }

    void  Update ()
	{
	    if (playerTransform == null)
	    {
	        return;
	    }

	    if (!isActive)
	    {
	        return;
	    }

        position2D = transform.localPosition;

        // A squared distance under 0.01 means within 0.1 units of the target. movingForward flips
        // on each arrival, and the new value then picks the target: true picks startPosition and
        // false picks endPosition.
        if ((position2D - tmpEndPosition).sqrMagnitude < 0.01f)
	    {
	        if (movingForward)
	        {
	            movingForward = false;
	        }
	        else
	        {
	            movingForward = true;
        }

	        if (movingForward)
	        {
                tmpEndPosition = startPosition;
            }
	        else
	        {
	            tmpEndPosition = endPosition;
	        }
	    }


        if (rigidbody2d == null)
        {
            // SmoothDamp's delta time is scaled by speed, so a speed of 0.5 makes the easing run
            // at half rate; 20 is the maxSpeed cap.
            transform.localPosition = Vector2.SmoothDamp(transform.localPosition, tmpEndPosition, ref velocity, dampingFactor, 20f, Time.deltaTime * speed);
        }
        else
	    {
            // MovePosition is used when a Rigidbody2D is present so the physics engine can push
            // the ball along. It takes a world position, so the local target goes through the parent.
            Vector2 nextPosition = Vector2.SmoothDamp(transform.localPosition, tmpEndPosition, ref velocity, dampingFactor, 20f, Time.deltaTime * speed);
            rigidbody2d.MovePosition(transform.parent == null ? nextPosition : (Vector2)transform.parent.TransformPoint(nextPosition));
        }


    }
}
