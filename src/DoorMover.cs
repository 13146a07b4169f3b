/*
 * Slides a door toward an open or closed target and switches that target on trigger hits or on
 * explicit open and close calls. At Start the current position becomes whichever end matches
 * isClosed, so the other end must be set in the inspector.
 */
using UnityEngine;

public class DoorMover : MonoBehaviour 
{
    public Vector3 closedPosition;
    public Vector3 openPosition;

    Vector3 tmpPosition;
    Vector3 desiredPosition;

    public bool isClosed;

    void Start()
    {
        if (isClosed)
        {
            closedPosition = transform.position;
        }
        else
        {
            openPosition = transform.position;
        }

        desiredPosition = transform.position;
    }

    void Update()
    {
        tmpPosition = transform.position;

        // Lerping from the current position by deltaTime * 2 closes about 2 * dt of the remaining
        // gap each frame, roughly 3.3% at 60 fps, so the door eases in and only approaches the
        // target.
        tmpPosition = Vector3.Lerp(transform.position, desiredPosition, Time.deltaTime * 2.0f);

        transform.position = tmpPosition;
    }

    /// <summary>
    /// Flips the state and retargets, so two calls send the door back toward its earlier target.
    /// </summary>
    public void OnHittrigger()
    {
        if (isClosed)
        {
            isClosed = false;
        }
        else
        {
            isClosed = true;
        }

        if (isClosed)
        {
            desiredPosition = closedPosition;
        }
        else
        {
            desiredPosition = openPosition;
        }
    }

    public void OnSetDoorClosed()
    {
        isClosed = true;

        if (isClosed)
        {
            desiredPosition = closedPosition;
        }
        else
        {
            desiredPosition = openPosition;
        }
    }

    public void OnSetDoorOpened()
    {
        isClosed = false;

        if (isClosed)
        {
            desiredPosition = closedPosition;
        }
        else
        {
            desiredPosition = openPosition;
        }
    }
}
