/*
 * Sizes an orthographic camera so the screen shows about 18 world units across. The size is
 * recalculated whenever the screen resolution changes. Each resize also records the world-space
 * left, right, top and bottom edges of the main camera's view.
 */
using UnityEngine;

public class SetCameraOrthoSize : MonoBehaviour
{
    public Vector2 screenLimitY = new Vector2(0, 0);
    public float screenLimitLeft = 0.0f;
    public float screenLimitRight = 0.0f;
    public float screenLimitUp = 0.0f;
    public float screenLimitDown = 0.0f;

    int lastScreenWidth = 0;
    int lastScreenHeight = 0;

    private Camera cameraObject;

    void Start()
    {
        cameraObject = GetComponent<Camera>();
        
        ResizeCamera();
    }

    // Update is called once per frame
    void Update()
    {
        if (lastScreenWidth != Screen.width || lastScreenHeight != Screen.height)
        {
            ResizeCamera();
        }
    }

    void ResizeCamera()
    {
        // The division happens in integers before the cast. Portrait 1080x1920 gives 32 * 0.5 =
        // 16. Landscape 1920x1080 gives 10.125, truncated to 10, then 5, which shows about 17.8
        // units across.
        cameraObject.orthographicSize = ((float)(18 * Screen.height / Screen.width) * 0.5f);
        // The lower bound of 5 means very wide screens show more than 18 units across.
        cameraObject.orthographicSize = Mathf.Clamp(cameraObject.orthographicSize, 5f, 100);
        
        lastScreenWidth = Screen.width;
        lastScreenHeight = Screen.height;

        float cameraZValue = -10.0f;

        // The edges are read from Camera.main, not cameraObject; they match only when this
        // component sits on the main camera.
        screenLimitLeft = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, cameraZValue)).x;
        screenLimitRight = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, cameraZValue)).x;
        screenLimitUp = Camera.main.ViewportToWorldPoint(new Vector3(0, 1, cameraZValue)).y;
        screenLimitDown = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, cameraZValue)).y;


        CGUtils.DebugLog("Camera resized width: " + Screen.width + " height: " + Screen.height);
        CGUtils.DebugLog("camera scale: " + cameraObject.orthographicSize + " aspect ratio: " + cameraObject.aspect);
    }

    
}
