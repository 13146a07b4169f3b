using UnityEngine;

/// <summary>
/// Writes the distance from this object's starting x into the shared state every frame. Moving left
/// gives a negative value.
/// </summary>
public class MeasureDistanceTravelled : MonoBehaviour {

	float startPositionX;

	// Use this for initialization
	void Start () {
		startPositionX = transform.position.x;
	}
	
	// Update is called once per frame
	void Update () {
		GameGlobals.distanceTravelled = transform.position.x-startPositionX;
	}
}
