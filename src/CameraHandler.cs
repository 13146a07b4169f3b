/*
 * Drives the main camera. In normal mode it eases toward a target position set through MoveCamera.
 * In survivor mode it follows the highest player, and zooms out as the players spread apart
 * vertically. Every LateUpdate first repositions a parallax background from the current camera
 * position. ShakeScreen runs a coroutine that jitters the camera around its target position, and
 * rumbles the first joystick of Rewired player 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using Rewired;
using System;

public class CameraHandler : MonoBehaviour
{
    /// <summary>
    /// Each ShakeScreen call resets this, so a new shake during a running one extends the running
    /// coroutine rather than starting another.
    /// </summary>
    float timeShakeStarted;
    /// <summary>
    /// Guards against a second ScreenShakeCO running at the same time.
    /// </summary>
    bool isCoScreenShakeRunning;
    float shakeTime = 0.3f;
    private float shakeFactor = 0.30f;
    Vector3 orgPosition = Vector3.zero;
    private Vector3 cameraDesiredPosition;
    GameObject[] playerGameobjects;
    float cameraStartingOrthoSize;

    [Header("Survivor")]
    public Transform bottomPlatformTransform;

    [Header("Background Parallax")]
    public Transform backgroundParallaxLayer;

    private Player rewiredPlayer;

    void Awake()
    {
        // Fetched in Awake so it is ready before any other component's Start can call ShakeScreen.
        rewiredPlayer = ReInput.players.GetPlayer(0);
    }

    // Start is called before the first frame update
    void Start()
    {
        cameraDesiredPosition = transform.position;
        orgPosition = transform.position;
        // Players are gathered once. Destroyed ones compare equal to null and are skipped later;
        // players added after Start are not tracked.
        playerGameobjects = GameObject.FindGameObjectsWithTag("Player");
        cameraStartingOrthoSize = Camera.main.orthographicSize;
    }

    private void LateUpdate()
    {
        UpdateParallax();
        
        if(GameGlobals.gameMode == GameModes.normal)
        {
            // Two SmoothSteps make the per-frame blend small. At 60 fps, deltaTime*12 = 0.2
            // becomes 0.104 and then about 0.03, so the camera covers about 3% of the remaining
            // gap each frame. At 12 fps or lower it snaps straight to the target.
            transform.position = Vector3.Lerp(transform.position, cameraDesiredPosition, Mathf.SmoothStep(0, 1, Mathf.SmoothStep(0, 1, Time.deltaTime * 12.0f)));
        }else if(GameGlobals.gameMode == GameModes.survivor)
        {
            UpdatePositionSurvivorMode();
        }
    }
    

    void UpdatePositionSurvivorMode(){
        // These start values are overwritten by any live player.
        float highestY = -10000000.0f;
        float lowestY = 10000000.0f;
        int numberOfPlayersAlive = 0;

        for (int i = 0; i<playerGameobjects.Length; i++) {
            if(playerGameobjects[i] != null)
            {
                if (playerGameobjects[i].transform.position.y > highestY)
                {
                    highestY = playerGameobjects[i].transform.position.y;
                }

                if (playerGameobjects[i].transform.position.y < lowestY)
                {
                    lowestY = playerGameobjects[i].transform.position.y;
                }
                numberOfPlayersAlive++;
            }
        }

        // With every player gone, both the camera position and the zoom are left as they are.
        if(numberOfPlayersAlive <= 0)
        {
            return;
        }

        cameraDesiredPosition = transform.position;
        
        cameraDesiredPosition.y = highestY;
        // Survivor mode keeps the camera centred horizontally and tracks only the top player's
        // height.
        cameraDesiredPosition.x = 0;
        float playerDistance = highestY - lowestY;
        // Example: a spread of 5 gives a target size of 7.5. A spread of 2 eases back toward the
        // starting size. The clamp caps the size at 10 once the spread exceeds about 6.7.
        if(Mathf.Abs(playerDistance) > 3)
        {
            float newCameraSize = playerDistance * 1.5f;
            newCameraSize = Mathf.Clamp(newCameraSize, 5, 10);
            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, newCameraSize, Time.deltaTime);
        }
        else
        {
            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, cameraStartingOrthoSize, Time.deltaTime);
        }
        transform.position = Vector3.Lerp(transform.position, cameraDesiredPosition, Time.deltaTime * 2.0f);

    }

    public void ShakeScreen(float timeToShakeScreen, float rumbeControllerTime)
    {
        timeShakeStarted = Time.time;
        shakeTime = timeToShakeScreen;
        if(!isCoScreenShakeRunning)
        {
            StartCoroutine(ScreenShakeCO());
        }
        
        if (rewiredPlayer.controllers.joystickCount > 0)
        {
            // The motor count comes from joystick 0, and every motor index gets 90% strength for
            // rumbeControllerTime.
            for (int i = 0; i < rewiredPlayer.controllers.Joysticks[0].vibrationMotorCount; i++)
            {
                rewiredPlayer.SetVibration(i, 0.9f, rumbeControllerTime);
            }
        }

    }

    void UpdateParallax()
    {
        if (backgroundParallaxLayer != null)
        {
            
            // The layer ends up at camera + (-camera * factor + offset). Example in normal mode: a
            // camera at (10, 4) puts the layer at (8, 296.2), so it moves 0.8 as far as the camera
            // in x and 0.3 as far in y. With the survivor factor of 1.8, the layer moves opposite
            // to the camera vertically.
            Vector2 backgroundPositionFactor = new Vector2(0.2f, 0.7f);
            Vector2 backgroundOffsetPosition = new Vector2(0f, 295f);
            if (GameGlobals.gameMode == GameModes.survivor)
            {
                backgroundPositionFactor = new Vector2(0f, 1.8f);
                backgroundOffsetPosition = new Vector2(0f, 295f);
            }
            // Work out the distance of movement for the background

            float distanceX = 0 - transform.position.x;
            float distanceY = 0 - transform.position.y;

            Vector2 newPos = new Vector2((distanceX * backgroundPositionFactor.x) + backgroundOffsetPosition.x, (distanceY * backgroundPositionFactor.y) + backgroundOffsetPosition.y);

            // Move the layer
            backgroundParallaxLayer.position = new Vector3(transform.position.x + newPos.x, transform.position.y + newPos.y, backgroundParallaxLayer.position.z);
        }

    }

    public void MoveCamera(Vector3 newPosition)
    {
        // The camera's own depth is kept, so targets given in scene space do not move the camera
        // in z.
        newPosition.z = transform.position.z;
        cameraDesiredPosition = newPosition;
    }

    IEnumerator ScreenShakeCO()
    {
        isCoScreenShakeRunning = true;
        while (Time.time - timeShakeStarted < shakeTime)
        {
            // insideUnitSphere offsets z as well, by up to shakeFactor.
            transform.position = cameraDesiredPosition + UnityEngine.Random.insideUnitSphere * shakeFactor;

            yield return null;
        }
        // Returning to the target rather than to the pre-shake spot leaves no leftover offset.
        transform.position = cameraDesiredPosition;
        shakeTime = 0f;
        isCoScreenShakeRunning = false;
    }
}
