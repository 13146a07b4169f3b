/*
 * Moves an object around a looping chain of Waypoints and can spin it or its first child. Each
 * Update first checks whether the current waypoint is reached and advances with wraparound. It
 * then aims at that waypoint plus wayPointOffSet and takes the waypoint's speed, standing still
 * while the delay runs. The step goes through Rigidbody2D.MovePosition if there is a body, or sets
 * the transform directly otherwise. Spin speed follows movement speed and direction.
 */
using UnityEngine;

public class FollowPathAI : MonoBehaviour
{
    [Header("Waypoints")]
    public Transform wayPointRoot;
    /// <summary>
    /// Filled from wayPointRoot's hierarchy in Start when a root is set; otherwise the inspector
    /// array is used as it stands.
    /// </summary>
    public Waypoint[] wayPoints;
    private int currentWaypoint;
    public Vector3 wayPointOffSet = Vector3.zero;

    [Header("Setting")]
    public bool isComplexShape;
    public int rotationDirectionIfComplex = 1;
    /// <summary>
    /// Points from the target to this object, so movement subtracts it. The default (0,1,0) makes
    /// an object with no waypoints move down at 2 units/s.
    /// </summary>
    private Vector3 movementDirection = new Vector3(0, 1, 0);
    public bool rotateObject = true;
    private GameObject spikeObject;
    private Vector3 tmpPosition;
    private float movmentSpeed = 2f;
    /// <summary>
    /// Starts at 0, so the first waypoint's delay is counted from scene start.
    /// </summary>
    private float timeReachedLastWayPoint;
    private float rotationSpeed;

    private Rigidbody2D rigidbody2d;

    // Start is called before the first frame update
    void Start()
    {
        if (wayPointRoot != null)
        {
            wayPoints = wayPointRoot.GetComponentsInChildren<Waypoint>();
        }
        
        if (transform.childCount > 0)
        {
            // A child, such as a spike sprite, spins while the parent only translates.
            spikeObject = transform.GetChild(0).gameObject;
        }
        else
        {
            spikeObject = gameObject;
        }

        rigidbody2d = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {

        if(wayPoints != null && wayPoints.Length > 0)
        {
            // Advancing before aiming lets the same frame head for the new target.
            CheckIfReachedWaypoint();
            
            NavigateTowardsNextWaypoint();
        }

        if (rigidbody2d != null)
        {
            rigidbody2d.MovePosition(transform.position -movementDirection * (movmentSpeed * Time.deltaTime));
            
        }
        else
        {
            tmpPosition = transform.position - movementDirection * (movmentSpeed * Time.deltaTime);
            transform.position = tmpPosition;
        }

        if (rotateObject)
        {
            // Rounding sorts the direction into horizontal or vertical; a diagonal of 0.707 rounds
            // to 1 and counts as horizontal. A zero direction matches neither branch and keeps the
            // previous rotationSpeed.
            movementDirection.Normalize();
            int x = Mathf.RoundToInt(movementDirection.x);
            int y = Mathf.RoundToInt(movementDirection.y);

            if (!isComplexShape)
            {
                if (x == 1 || x == -1)
                {
                    rotationSpeed = movmentSpeed * movementDirection.x;
                }
                else if (y == 1 || y == -1)
                {
                    rotationSpeed = movmentSpeed * movementDirection.y;
                }
            }
            else
            {
                rotationSpeed = movmentSpeed*rotationDirectionIfComplex;
            }
            
            // Rotation is in degrees per frame. A speed of 2 gives 120 degrees per second at 60
            // fps.
            spikeObject.transform.Rotate(new Vector3(0,0, rotationSpeed));
        }



    }

    private void NavigateTowardsNextWaypoint()
    {
        if(wayPoints[currentWaypoint] !=null)
        {
            movementDirection = this.transform.position - (wayPoints[currentWaypoint].transform.position+ wayPointOffSet);
            movementDirection.Normalize();
            // The target waypoint's speed is used. The pause after arriving somewhere therefore
            // uses the delay of the waypoint being headed to next.
            movmentSpeed = wayPoints[currentWaypoint].waypointSpeed;
            if (Time.time - timeReachedLastWayPoint < wayPoints[currentWaypoint].waypointDelay)
            {
                movmentSpeed = 0;
            }
        }
        
    }

    private void CheckIfReachedWaypoint()
    {
        // A squared distance under 0.01 means within 0.1 units.
        if ((transform.position - (wayPoints[currentWaypoint].transform.position+ wayPointOffSet)).sqrMagnitude < 0.01f)
        {
            currentWaypoint++;
            if(currentWaypoint > wayPoints.Length - 1)
            {
                currentWaypoint = 0;
            }
            timeReachedLastWayPoint = Time.time;
        }
    }
}
