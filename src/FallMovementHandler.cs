using UnityEngine;

/// <summary>
/// A survivor spike. It hangs still until AvoidanceHandler sets isFalling, then it falls.
/// </summary>
public class FallMovementHandler : MonoBehaviour
{
    public bool isFalling = false;
    public float fallSpeed = 6f;

    void Update()
    {
        if (isFalling)
        {
            transform.position += Vector3.up * (-fallSpeed * Time.deltaTime);
        }
    }
}
