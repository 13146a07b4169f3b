using UnityEngine;

public class TakeScreenshot : MonoBehaviour
{	
	// Use this for initialization
	void Start ()
	{
	
	}
	// Update is called once per frame
	void LateUpdate ()
	{		
		// Editor on Windows only: K saves a timestamped PNG into a screenshots folder under
		// Assets.
		if (Input.GetKeyDown ("k") && Application.platform == RuntimePlatform.WindowsEditor) {
			ScreenCapture.CaptureScreenshot (Application.dataPath + "/screenshots/" + GameGlobals.gameName + "_" + System.DateTime.Now.ToString ("yyyy-MM-dd_HH-mm-ss") + ".png");
			CGUtils.DebugLog ("Screenshot taken!");
		}
	}
}
