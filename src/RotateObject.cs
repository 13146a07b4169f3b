/*
 * Spins the object each frame, through its Rigidbody2D when it has one and by rotating the
 * transform directly otherwise.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour 
{
    Rigidbody2D rigidbody2D_;

    public float speed = 2;
    public Vector3 roationVector = new Vector3(0, 0, 1);
    private float rotationAmount;

    // Use this for initialization
    void Start()
    {
        rigidbody2D_ = GetComponent<Rigidbody2D>();
    } // Start()

    // Update is called once per frame
    void Update()
    {
        if (rigidbody2D_ == null)
        {
            // This path turns by speed degrees per frame around roationVector, with no deltaTime
            // scaling.
            transform.Rotate(roationVector * speed);
        }
        else
        {
            // The angle starts from 0 whatever the initial rotation and grows by speed * 56
            // degrees a second, so speed 2 gives 112.
            rotationAmount += speed * Time.deltaTime * 56;
            rigidbody2D_.MoveRotation(rotationAmount);
        }
    }
}
