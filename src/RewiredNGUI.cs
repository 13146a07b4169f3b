/*
 * Routes NGUI's key and axis queries through Rewired. Start replaces UICamera's GetKey,
 * GetKeyDown, GetKeyUp and GetAxis delegates with the methods here, which report the "MenuSelect"
 * action as JoystickButton0 and the left stick as the Horizontal and Vertical axes. Awake must run
 * first so the player-0 reference exists before any delegate is called.
 */
using UnityEngine;
using Rewired;

public class RewiredNGUI : MonoBehaviour
{
	private static string _leftStickX = "Horizontal";
	private static string _leftStickY = "Vertical";
	private Player player;
	// Use this for initialization
	void Awake ()
	{
		player = ReInput.players.GetPlayer (0);
	}
	void Start ()
	{
		// We're going to assign our own input methods and will handle the input ourselves
		// disable mouse input on consoles
		if (SystemInfo.deviceType == DeviceType.Console) {
			UICamera uiCamera = (UICamera)FindObjectOfType (typeof(UICamera));
			uiCamera.useMouse = false;
		}
		UICamera.GetKey = GetKey;
		UICamera.GetKeyDown = GetKeyDown;
		UICamera.GetKeyUp = GetKeyUp;
		UICamera.GetAxis = GetAxis;
	}

	// Input methods
	bool GetKey (KeyCode key)
	{
		bool keyDown = false;
		// Unlike GetKeyUp and GetKeyDown, a held button is checked on every player, so any one of
		// them keeps it reported as pressed.
		for (int i = 0; i < (ReInput.players.playerCount); i++) {
			Player playersInput = ReInput.players.GetPlayer (i);
			if (playersInput.GetButton ("MenuSelect")) {
				keyDown = true;
			}
		}
		switch (key) {
		case KeyCode.JoystickButton0:
			return keyDown;
		default:
			return false;
		}
	}
	bool GetKeyUp (KeyCode key)
	{
		bool keyDown = false;
		if (player.GetButtonUp ("MenuSelect")) {
			keyDown = true;
		}
		switch (key) {
		case KeyCode.JoystickButton0:
			return keyDown;
		default:
			return false;
		}
	}
	bool GetKeyDown (KeyCode key)
	{
		bool keyDown = false;
		// Presses are ignored while player name input is active.
		if (player.GetButtonDown ("MenuSelect") && !GameGlobals.isPlayerNameInputActive) {
				keyDown = true;
		}
		switch (key) {
		case KeyCode.JoystickButton0:
			return keyDown;
		default:
			return false;
		}
	}
	float GetAxis (string name)
	{
		float xAxis = 0;
		float yAxis = 0;
		if (!GameGlobals.isPlayerNameInputActive) {
			if (Mathf.Abs (player.GetAxis (_leftStickX)) > 0) {
				// Scaling by 7 and then clamping makes small deflections count as full, so 0.1
				// gives 0.7 and anything above about 0.143 gives 1.
				xAxis = player.GetAxis (_leftStickX) * 7;
			}
			if (Mathf.Abs (player.GetAxis (_leftStickY)) > 0) {
				yAxis = player.GetAxis (_leftStickY) * 7;
			}
			
			xAxis = Mathf.Clamp (xAxis, -1, 1);
			yAxis = Mathf.Clamp (yAxis, -1, 1);		
		}

		switch (name) {
		case "Horizontal":
			return xAxis;
		case "Vertical":
			return yAxis;
		}
		return 0.0f;
	}
}
