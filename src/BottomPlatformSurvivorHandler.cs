/*
 * Moves the platform's body upward at a speed that rises over time, but only while the game is
 * running and only once the level has been loaded for more than four seconds.
 */
using UnityEngine;

public class BottomPlatformSurvivorHandler : MonoBehaviour 
{
    Rigidbody2D rigidBody2D;
    float movementSpeed = 1.25f;

    void Awake()
    {
        rigidBody2D = GetComponent<Rigidbody2D>();
    }

    void Start () 
    {
        // Speed first rises 3 seconds after Start, then once per second.
        InvokeRepeating("IncreaseSpeed", 3, 1);		
	}

    void FixedUpdate()
    {
        Vector3 tmpPosition = this.transform.position;

        if (GameGlobals.gameState == GameState.running && Time.timeSinceLevelLoad > 4)
        {
            tmpPosition.y += movementSpeed * Time.deltaTime;
            rigidBody2D.MovePosition(tmpPosition);
        }
    }

    private void IncreaseSpeed()
    {
        if (GameGlobals.gameState != GameState.running)
        {
            return;
        }
        
        // Each running tick adds 0.03, so from 1.25 the 3.05 cap is reached after 60 ticks.
        movementSpeed += 0.03f;
        movementSpeed = Mathf.Clamp(movementSpeed, 0.0f, 3.05f);
    }
}
