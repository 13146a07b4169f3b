/*
 * Used only in endless mode; in other modes Start removes the component. LateUpdate finds the
 * player by tag, then eases this object's x toward the player's x plus a lead value.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour {

	private GameObject playerGameObject;
	private Vector3 position;
	Rigidbody2D playerRigidBody;

	float stayAheadOfThePlayerX;

	// Use this for initialization
	void Start () {
		if (GameGlobals.gameMode != GameModes.endless)
		{
			Destroy(this);
		}
	}
	
	// Update is called once per frame
	void LateUpdate () {
		
		// The frame that finds the player returns early, so the rigidbody lookup and the movement
		// start on the following frame.
		if (playerGameObject == null)
		{
			playerGameObject = GameObject.FindGameObjectWithTag("Player");
			return;
		}

		if (playerRigidBody == null)
		{
			playerRigidBody = playerGameObject.GetComponent<Rigidbody2D>();
		}

		// The lead eases toward velocity.x+2 and is then clamped to 0..6. At 10 units/s it heads
		// for 12 but stops at 6; a player at rest settles it at 2.
		stayAheadOfThePlayerX = Mathf.Lerp(stayAheadOfThePlayerX, playerRigidBody.velocity.x +2, Time.deltaTime);
		stayAheadOfThePlayerX = Mathf.Clamp(stayAheadOfThePlayerX, 0, 6);

		position = transform.position;
		position.x = Mathf.Lerp(position.x, playerGameObject.transform.position.x + stayAheadOfThePlayerX, Time.deltaTime *5);
		transform.position = position;

	}
}
