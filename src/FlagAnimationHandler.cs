/*
 * Slides flagObject toward endPosition in local space for two seconds after StartAnimation. Each
 * frame it closes a Time.deltaTime fraction of the remaining gap, so at 60 fps about 13% of the
 * gap is left when the movement stops.
 */
using UnityEngine;

public class FlagAnimationHandler : MonoBehaviour {

	public GameObject flagObject;
	public Vector3 endPosition;

	bool isAnimationActive = false;
	Vector3 position3D = Vector3.zero;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (isAnimationActive)
		{
			position3D = flagObject.transform.localPosition;
			position3D = Vector3.Lerp(position3D, endPosition, Time.deltaTime);
			flagObject.transform.localPosition = position3D;
		}
	}

	public void StartAnimation()
	{
		isAnimationActive = true;
		Invoke("StopAnimation", 2f);
	}

	public void StopAnimation()
	{
		isAnimationActive = false;
	}
}
