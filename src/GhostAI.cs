/*
 * After a 3-second start delay, moves straight toward the first Player-tagged object. Every 2
 * seconds it switches between stopping and moving. Speed and sprite alpha ease toward 0 and 0.4
 * while stopped and toward 1 and 1 while moving, so the ghost fades as it slows down.
 */
using UnityEngine;

public class GhostAI : MonoBehaviour
{
    private GameObject player;
    bool aiStarted = false;
    Vector3 directionTowardsPlayer = Vector3.zero;
    Vector3 tmpPosition;
    /// <summary>
    /// The first toggle comes 2 s after start and switches to stopped, so the ghost first moves for
    /// 2 s.
    /// </summary>
    private bool isStopped = false;
    private float movementSpeed = 1f;
    private float delay = 2f;
    private float timeLastSpeedChange;
    private Color spriteColor;
    private SpriteRenderer spriteRenderer;

    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        player = GameObject.FindGameObjectWithTag("Player");
        
        Invoke("StartLevel", 3.0f);
    }

    // Update is called once per frame
    void Update()
    {
        // The colour is read every frame but written back only after the AI has started.
        spriteColor = spriteRenderer.color;

        if (aiStarted)
        {
            if((Time.time - timeLastSpeedChange) > delay)
            {
                if (isStopped)
                {
                    isStopped = false;
                }
                else
                {
                    isStopped = true;
                }

                timeLastSpeedChange = Time.time;
            }

            if(isStopped)
            {
                // This is an exponential approach, not a fixed stop. At 60 fps, 2 s of stopping
                // leaves about 0.02 of the speed, so the ghost still creeps slightly.
                movementSpeed = Mathf.Lerp(movementSpeed, 0, Time.deltaTime * 2.0f);
                
                // Over a 2-second stop at 60 fps, alpha falls from 1 to about 0.48, not all the
                // way to 0.4.
                spriteColor.a = Mathf.Lerp(spriteColor.a, 0.4f, Time.deltaTime * 1.0f);
            }
            else
            {
                movementSpeed = Mathf.Lerp(movementSpeed, 1f, Time.deltaTime * 2.0f);
                spriteColor.a = Mathf.Lerp(spriteColor.a, 1f, Time.deltaTime * 3.0f);
            }

            spriteRenderer.color = spriteColor;
        }
        
        if (player != null && aiStarted)
        {
            tmpPosition = transform.position;
            directionTowardsPlayer = player.transform.position - transform.position;
            

            // Normalising makes speed independent of distance; when exactly on the player, the
            // vector is zero and no move happens.
            directionTowardsPlayer.Normalize();
            tmpPosition = tmpPosition + directionTowardsPlayer * movementSpeed * Time.deltaTime;
            transform.position = tmpPosition;
        }
        
    }

    void StartLevel()
    {
        // Resetting here makes the first 2-second phase count from when the AI starts, not from
        // scene load.
        timeLastSpeedChange = Time.time;
        aiStarted = true;
    }
}
