using UnityEngine;

/// <summary>
/// Removes this object unless it runs on a console or a joystick is connected.
/// </summary>
public class DisableOnNotXbox : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
		if (!GameGlobals.isConsole && Input.GetJoystickNames().Length <= 0)
		{
			Destroy(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
