/*
 * Samples the object's position about every 0.1 seconds and stores the displacement since the
 * previous sample in the public direction field for other code to read.
 */
using UnityEngine;

public class DirectionChecker : MonoBehaviour 
{
    public Vector3 direction;
    Vector3 lastPosition;
    float lastDirectionCheckTime;

    // Use this for initialization
    void Start () 
    {
	    
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (Time.time - lastDirectionCheckTime > 0.1f)
        {
            UpdateDirection();
            lastDirectionCheckTime = Time.time;
        }
	}

    private void UpdateDirection()
    {
        // The first sample measures from the origin, because lastPosition starts at zero.
        direction = transform.position - lastPosition;
        lastPosition = transform.position;
    }
}
