/*
 * Trigger zone that, when a Player-tagged collider enters, sends the main camera's CameraHandler
 * to a fixed position. It also teleports the player to a fixed spot and clears its velocity and
 * spin. A timestamp shared through GameGlobals ignores any transition within 1 s of the last one,
 * so landing inside another zone does not send the player straight back.
 */
using UnityEngine;

public class TransitionCamera : MonoBehaviour
{
    public Vector3 transitionCameraToPosition;
    public Vector3 transitionPlayerToPosition;

    private CameraHandler cameraHandler;

    // Start is called before the first frame update
    void Awake()
    {
        // The main camera must carry a CameraHandler.
        cameraHandler = Camera.main.GetComponent<CameraHandler>();
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        // The cooldown is checked before the tag, so every collider is ignored during that second.
        if((Time.time - GameGlobals.timeLastCameraMovementTransition) < 1.0f)
        {
            return;
        }
        GameObject playerObject = collider.gameObject;
        
        if (playerObject.CompareTag("Player"))
        {
            cameraHandler.MoveCamera(transitionCameraToPosition);
            playerObject.transform.position = transitionPlayerToPosition;

            // The player must have a Rigidbody2D. Clearing its motion stops momentum from carrying
            // it out of the new area.
            Rigidbody2D playerRigidBody2d = playerObject.GetComponent<Rigidbody2D>();
            playerRigidBody2d.velocity = Vector3.zero;
            playerRigidBody2d.angularVelocity = 0;
            GameGlobals.timeLastCameraMovementTransition = Time.time;
        }
    }

    
}
