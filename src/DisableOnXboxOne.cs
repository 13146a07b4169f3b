using UnityEngine;

/// <summary>
/// The opposite of DisableOnNotXbox: removes this object on a console or when a joystick is
/// connected.
/// </summary>
public class DisableOnXboxOne : MonoBehaviour 
{
	// Use this for initialization
	void Start ()
	{
		if (GameGlobals.isConsole || Input.GetJoystickNames().Length > 0)
		{
			Destroy(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
