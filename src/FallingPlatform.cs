/*
 * Stores the object's Rigidbody2D in Awake; no other behaviour is defined here.
 */
using UnityEngine;

public class FallingPlatform : MonoBehaviour {

	Rigidbody2D rigidbody2d;
	Vector2 position2D = Vector2.zero;

	void Awake()
	{
		rigidbody2d = GetComponent<Rigidbody2D>();
	}

	// Use this for initialization
	void Start () {
	}
}
