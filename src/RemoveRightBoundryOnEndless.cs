using UnityEngine;

/// <summary>
/// Endless mode has no right end, so the right wall is removed.
/// </summary>
public class RemoveRightBoundryOnEndless : MonoBehaviour {

	// Use this for initialization
	void Start () {

		if (GameGlobals.gameMode == GameModes.endless)
		{
			Destroy(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
