/*
 * On desktop, sets the sibling UIScrollView's wheel factor to 0.5; elsewhere removes only this
 * component.
 */
using UnityEngine;

public class SetScrollSensitivityDesktop : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		if (GameGlobals.isDesktop) {
			UIScrollView scrollViewThis = GetComponent<UIScrollView> ();
			scrollViewThis.scrollWheelFactor = 0.5f;
		} else {
			Destroy (this);
		}
	}
}
