/*
 * Drives a rolling player body from Rewired input, with on-screen touch buttons as a fallback.
 * FixedUpdate gathers horizontal and jump input. UpdateMovement then probes ground, walls and
 * ceiling with circle casts, damps velocity on walls and ceilings, builds a force vector and
 * applies it as one impulse per physics step. Jump and AntiJump write the vertical part of that
 * vector, so they must run before the AddForce call. Jumping needs a fresh press, because holding
 * the button does not repeat a jump.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInput : MonoBehaviour {

    Rewired.Player player;
    
    /// <summary>
    /// Start removes a player whose number plus one exceeds GameGlobals.numberOfPlayers, so with
    /// two players the numbers 0 and 1 are kept.
    /// </summary>
    public int playerNumber = 1;

	private float horisontalInput = 0f;
	private float inputLastFrame = 0f;

	private Rigidbody2D rigidBody2D;
    private Vector3 playerSpriteScaleTmp;
    private Vector3 playerSpriteScaleOrg;

    private bool isJumpButtonPressed = false;
    /// <summary>
    /// Set by every Jump call and cleared only while the button is up, which limits each press to
    /// one jump attempt.
    /// </summary>
    private bool isJumpDone = false;
    private Vector2 forceVector = new Vector2(0f, 0f);
    private Vector2 jumpForceVector = new Vector2(0f, 1f);
    
    private RaycastHit2D rayCastHit2D;
    private RaycastHit2D[] rayCastHits2D;
    private Vector2 rayCastPosition = new Vector2(0f, 0f);
    public LayerMask layerMaskWallCheck;
    /// <summary>
    /// The player's own colliders, switched off around each cast so the casts don't hit the player.
    /// </summary>
    private Collider2D[] collider2Ds;

    private float lastJumpPressDetected = 0f;


    // Touch
    private Ray uiRayTest;
    private RaycastHit[] uiRayHits;


    void Awake () {
        player = Rewired.ReInput.players.GetPlayer(playerNumber);
        rigidBody2D = GetComponent<Rigidbody2D>();
        collider2Ds = GetComponentsInChildren<Collider2D>();
    }

    void Start () {
        if(playerNumber+1 > GameGlobals.numberOfPlayers)
        {
            Destroy(this.gameObject);
        }
	}

    void FixedUpdate()
    {
        float munHorizontal = 0f;

        // Don't allow input if full screen ad is active
        if(GameGlobals.isFullScreenAdBeeingViewed)
        {
            // Returning here also skips UpdateMovement, so no forces are applied while the ad is
            // shown.
            return;
        }

        munHorizontal = player.GetAxis ("Horizontal");
        if(GameGlobals.gameState != GameState.running)
        {
            // Axis input is zeroed outside the running state, but the jump button is still read;
            // Jump checks the state itself.
            munHorizontal = 0f;
        }
        

        // Get jump input
        isJumpButtonPressed = false;
        if(player.GetButton ("Jump"))
        {
            isJumpButtonPressed = true;
            
        }
        
        


        // Touch controls are read only while running and when the axis gives no input.
        if((munHorizontal == 0f) && Input.touchCount > 0 && GameGlobals.gameState == GameState.running)
        {
            // Ended and canceled touches are skipped. Each remaining touch is raycast through the
            // UI camera against 3D colliders on the UI layer, and the control it lands on sets a
            // direction or a jump. A later touch overwrites the direction set by an earlier one.
            for (int i = 0; i < Input.touchCount; ++i) 
		    {
                if(Input.GetTouch (i).phase == TouchPhase.Ended)
                {
                    continue;
                }
                if(Input.GetTouch (i).phase == TouchPhase.Canceled)
                {
                    continue;
                }

			    // Check UI hits
			    uiRayTest = UICamera.currentCamera.ScreenPointToRay(Input.GetTouch(i).position);
			    uiRayHits = Physics.RaycastAll(uiRayTest, 1000f, 1 << LayerMask.NameToLayer("UI"));

			    for (int i2 = 0; i2 < uiRayHits.Length; i2++)
			    {
                    // Left
                    if(uiRayHits[i2].collider.gameObject.name == "Control - Roll Left Touch")
                    {
					    munHorizontal = -1;
                    }
                    else
                    // Right
                    if(uiRayHits[i2].collider.gameObject.name == "Control - Roll Righ Touch")
                    {
                        munHorizontal = 1f;
                    }
                    else
				    // Jump
				    if(uiRayHits[i2].collider.gameObject.name == "Control - Jump") 
				    {
                        isJumpButtonPressed = true;
				    }
                }
			}
		}

        // Jump button control input to only register one long press
        if(isJumpButtonPressed == false)
        {
            isJumpDone = false;
        }
        
        horisontalInput = munHorizontal;
        if(Mathf.Abs(horisontalInput) > 0f)
        {
            // Any horizontal input marks the initial input as given; a jump alone does not.
            GameGlobals.isInitalInputPressed = true;
        }
        UpdateMovement();
        inputLastFrame = munHorizontal;
    }


    // Deal with movement
    void UpdateMovement ()
    {
        // Don't allow input right after a camera transition
        if(Time.time - GameGlobals.timeLastCameraMovementTransition < 0.5)
        {
            // For 0.5 s after a camera transition the whole step is skipped, jumps included.
            return;
        }

        float moveSpeed = 700f;
        bool isWallHang = false;

        forceVector = Vector3.zero;
        

        // isWallHang holds the wall contact from the previous step, read before
        // CheckGroundedAndWallHits refreshes the flags.
        if(isPlayerOnLeftWall || isPlayerOnRightWall)
        {
            isWallHang = true;
        }

        CheckGroundedAndWallHits();


        // If wall is hit then remove velocity
        if(isPlayerOnLeftWall || isPlayerOnRightWall)
        {
            Vector2 velocityAfterWallTouch2D = rigidBody2D.velocity;
            // Horizontal speed is cleared only on the first step of wall contact. While on the
            // wall, falling speed is scaled by 0.95 each step, which slows the slide.
            if(isWallHang == false)
            {
                velocityAfterWallTouch2D.x = 0f;
            }

            if(rigidBody2D.velocity.y < 0f)
            {
                velocityAfterWallTouch2D.y = rigidBody2D.velocity.y * 0.95f;
            }
            rigidBody2D.velocity = velocityAfterWallTouch2D;
        }


        // Handle player move
        // Switch direction
        if(horisontalInput * rigidBody2D.velocity.x < 0f && isPlayerOnRightWall == false && isPlayerOnLeftWall == false && Time.time - timeLastWallTouchStart > 0.05f)
        {
            // Pressing against the current motion, away from walls and at least 0.05 s after a
            // wall contact began, counts as a direction switch. Spin is stopped and the push is
            // 300 times the input, capped at 150, so full input gives 150.
            moveSpeed = 300f;
            rigidBody2D.angularVelocity = 0f;
            
            forceVector.x = horisontalInput * moveSpeed;
            forceVector.x = Mathf.Clamp(forceVector.x, -150f, 150f);
        }
        else
        {
            // Normal move
            float maxSpeedXAssist = 7f;

            // Otherwise the push is 700 times the input, capped at 50, and is applied only while
            // speed in the input direction is below 7. For example, input 1 at 3 units per second
            // gives 50, and at 8 units per second gives none.
            if(horisontalInput > 0f)
            {
                if(rigidBody2D.velocity.x < maxSpeedXAssist)
                {
                    forceVector.x = horisontalInput * moveSpeed;
                }
            }
            if(horisontalInput < 0f)
            {
                if(rigidBody2D.velocity.x > maxSpeedXAssist * -1f)
                {
                    forceVector.x = horisontalInput * moveSpeed;
                }
            }
            
            
            forceVector.x = Mathf.Clamp(forceVector.x, -50f, 50f);
        }

        
        // Jump, once per press
        if(isJumpButtonPressed && isJumpDone == false)
        {
            Jump();
        }

        // Slide down on hit head on ground, not jump back down
        if(isPlayerHittingHeadOnCeiling)
        {
            // The ceiling flag is set only when neither ground nor a wall was found, because the
            // probe returns early on those.
            Vector2 vel = rigidBody2D.velocity;
            if(rigidBody2D.velocity.y < 0f)
            {
                vel.y = rigidBody2D.velocity.y * 0.9f;
            }
            rigidBody2D.velocity = vel;
        }

        AntiJump();


        if(isPlayerOnMovingPlatform)
        {
            // A squared speed under 2, about 1.41 units per second, stops spin while the player
            // rides the platform slowly.
            if(rigidBody2D.velocity.sqrMagnitude < 2f)
            {
                rigidBody2D.angularVelocity = 0f;
            }
        }

        // The force is scaled by the physics step and applied as an impulse; with a 0.02 s step, a
        // 2600 jump becomes an impulse of 52. The vertical part is then cleared, so a jump or
        // anti-jump push lasts one step.
        rigidBody2D.AddForce(forceVector * Time.deltaTime, ForceMode2D.Impulse);
        forceVector.y = 0f;

        // Above 6 units per second horizontally, the whole velocity, vertical part included, is
        // scaled by 0.95 each step.
        if(Mathf.Abs(rigidBody2D.velocity.x) > 6f)
        {
            rigidBody2D.velocity *= 0.95f;
        }
    }

    float timeLastGroundTouch;
    private float timeLastWallTouchStart = 0f;
    bool isPlayerOnLeftWall = false;
    bool isPlayerOnRightWall = false;
    bool isPlayerOnMovingPlatform = false;
    bool isPlayerHittingHeadOnCeiling = false;

    void CheckGroundedAndWallHits ()
    {
        // If the player was already on a wall in the previous step, contact is continuing, so
        // timeLastWallTouchStart keeps the time contact began instead of being refreshed.
        bool doWallMistakeFix = false;
        if(isPlayerOnLeftWall)
        {
            doWallMistakeFix = true;
        }
        if(isPlayerOnRightWall)
        {
            doWallMistakeFix = true;
        }

        isPlayerGrounded = false;
        isPlayerOnLeftWall = false;
        isPlayerOnRightWall = false;
        isPlayerOnMovingPlatform = false;
        isPlayerHittingHeadOnCeiling = false;

        // Ground
        SetCollidersEnabled(false);
        rayCastPosition = transform.position;
        // The ground probe casts a radius of 0.15 for 0.15 units downward, on all layers. The
        // first hit sets grounded and returns, so walls and the ceiling are not probed while
        // grounded.
        rayCastHits2D = Physics2D.CircleCastAll(rayCastPosition, 0.15f, Vector2.up * -1f, 0.15f);
        SetCollidersEnabled(true);
        for(int i=0;i<rayCastHits2D.Length;i++)
        {
            isPlayerGrounded = true;
            timeLastGroundTouch = Time.time;



            // Touching a DestructableObject from any side starts breaking it, if it has a
            // BreakableObstacle.
            if(rayCastHits2D[i].collider.tag == "DestructableObject")
            {
                BreakableObstacle breakableObstacle = rayCastHits2D[i].collider.gameObject.GetComponent<BreakableObstacle>();
                if(breakableObstacle != null)
                {
                    breakableObstacle.OnStartDestroyObject();
                }
            }

            if(rayCastHits2D[i].collider.tag == "MovingPlatform")
            {
                isPlayerOnMovingPlatform = true;
            }

            return;
        }

        // Try to fix stuck in wall
        if(isPlayerGrounded == false && Time.time - timeLastGroundTouch < 0.15f)
        {
            // Within 0.15 s of the last ground contact the player still counts as grounded, so a
            // jump just after leaving an edge still works; the wall checks still run.
            isPlayerGrounded = true;
        }

        // Left
        rayCastPosition = transform.position;
        rayCastPosition.x -= 0.15f;
        SetCollidersEnabled(false);
        // The wall probes use a radius of 0.1, start 0.15 units to the side and test only
        // layerMaskWallCheck. A hit on the left returns before the right side is checked.
        rayCastHit2D = Physics2D.CircleCast(rayCastPosition, 0.1f, transform.right * -1f, 0.001f, layerMaskWallCheck);
        SetCollidersEnabled(true);
        if(rayCastHit2D)
        {
            if(doWallMistakeFix == false)
            {
                timeLastWallTouchStart = Time.time;
            }
            if(rayCastHit2D.collider.tag == "DestructableObject")
            {
                BreakableObstacle breakableObstacle = rayCastHit2D.collider.gameObject.GetComponent<BreakableObstacle>();
                if(breakableObstacle != null)
                {
                    breakableObstacle.OnStartDestroyObject();
                }
            }
            isPlayerOnLeftWall = true;
            return;
        }

        // Right
        rayCastPosition = transform.position;
        rayCastPosition.x += 0.15f;
        SetCollidersEnabled(false);
        rayCastHit2D = Physics2D.CircleCast(rayCastPosition, 0.1f, transform.right, 0.001f, layerMaskWallCheck);
        SetCollidersEnabled(true);
        if(rayCastHit2D)
        {
            if(doWallMistakeFix == false)
            {
                timeLastWallTouchStart = Time.time;
            }
            if(rayCastHit2D.collider.tag == "DestructableObject")
            {
                BreakableObstacle breakableObstacle = rayCastHit2D.collider.gameObject.GetComponent<BreakableObstacle>();
                if(breakableObstacle != null)
                {
                    breakableObstacle.OnStartDestroyObject();
                }
            }
            isPlayerOnRightWall = true;
            return;
        }


        // Hit head
        SetCollidersEnabled(false);
        rayCastPosition = transform.position;
        rayCastHits2D = Physics2D.CircleCastAll(rayCastPosition, 0.1f, Vector2.up, 0.2f);
        SetCollidersEnabled(true);
        for(int i=0;i<rayCastHits2D.Length;i++)
        {
            isPlayerHittingHeadOnCeiling = true;

            if(rayCastHits2D[i].collider.tag == "DestructableObject")
            {
                BreakableObstacle breakableObstacle = rayCastHits2D[i].collider.gameObject.GetComponent<BreakableObstacle>();
                if(breakableObstacle != null)
                {
                    breakableObstacle.OnStartDestroyObject();
                }
            }
        
            return;
        }

    }

    bool isPlayerGrounded;
    float timeJumpStarted;
    void Jump ()
    {
        // Dont jump if game is not running
        if(GameGlobals.gameState != GameState.running)
        {
            return;
        }

        // A jump needs ground or a wall, and 0.05 s since the last jump.
        if(isPlayerGrounded || isPlayerOnLeftWall || isPlayerOnRightWall)
        {
            if(Time.time - timeJumpStarted > 0.05f)
            {
                Vector2 velocity2D = rigidBody2D.velocity;

                velocity2D = rigidBody2D.velocity;
                // Vertical and angular velocity are cleared so every jump starts from the same
                // state; the impulse itself is applied later in UpdateMovement.
                velocity2D.y = 0f;
                rigidBody2D.velocity = velocity2D;
                rigidBody2D.angularVelocity = 0f;
                

                
                timeJumpStarted = Time.time;
                
                forceVector.y = 2600f;
                // A wall jump also clears horizontal speed and pushes away from the wall: 1000 to
                // the right off a left wall and -1000 off a right wall, with 2800 upward instead
                // of 2600.
                if(isPlayerOnLeftWall)
                {
                    velocity2D = rigidBody2D.velocity;
                    velocity2D.x = 0f;
                    forceVector.x = 0f;
                    rigidBody2D.velocity = velocity2D;
                    rigidBody2D.angularVelocity = 0f;

                    forceVector.x = 1000f;
                    forceVector.y = 2800f;
                }
                else 
                if(isPlayerOnRightWall)
                {
                    velocity2D = rigidBody2D.velocity;
                    velocity2D.x = 0f;
                    forceVector.x = 0f;
                    rigidBody2D.velocity = velocity2D;
                    rigidBody2D.angularVelocity = 0f;

                    forceVector.x = -1000f;
                    forceVector.y = 2800f;
                }
            }
        }

        

        // These lines run even when no jump happened, so a press made in the air is used up and
        // the player must release and press again after landing.
        lastJumpPressDetected = Time.time;
        isJumpDone = true;
    }

    void AntiJump ()
    {
        float jumpTimeElapsed = Time.time - timeJumpStarted;
        bool playerGrounded = false;
        if(isPlayerGrounded || isPlayerOnLeftWall || isPlayerOnRightWall)
        {
            playerGrounded = true;
        }
        // Anti jump
        if(isJumpButtonPressed == false && playerGrounded == false)
        {
            // With the button up while in the air, a player rising or falling slower than 3 units
            // per second gets a downward push of 4000 times the step, which cuts a jump short when
            // the button is released early.
            if(rigidBody2D.velocity.y > -3f)
            {
                forceVector.y = -4000f * Time.deltaTime;
            }
        }
    }


    /// <summary>
    /// Toggles every collider found under the player in Awake.
    /// </summary>
    void SetCollidersEnabled (bool enabled)
    {
        for(int i=0;i<this.collider2Ds.Length;i++)
        {
            collider2Ds[i].enabled = enabled;
        }
    }
}
