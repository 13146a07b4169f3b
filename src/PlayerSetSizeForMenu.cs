using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerSetSizeForMenu : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Only on the Menu scene is the player enlarged and made kinematic so physics stops moving
		// it.
		if (SceneManager.GetActiveScene().name == "Menu") {
			gameObject.transform.localScale = new Vector3 (1.5f, 1.5f, 1.5f);
			gameObject.GetComponent<Rigidbody2D> ().isKinematic = true;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
