using UnityEngine;

/// <summary>
/// Per-waypoint settings that FollowPathAI reads: the pause on arrival in seconds and the speed
/// toward this point.
/// </summary>
public class Waypoint : MonoBehaviour
{
    public float waypointDelay;
    public float waypointSpeed = 1f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
