using UnityEngine;

/// <summary>
/// Moves an info label upward for the duration given to Reset, then hides it.
/// </summary>
public class MoveTransform : MonoBehaviour
{
    public Vector3 movementPerSecond = new Vector3(0f, 1f, 0f);
    private float timeLeft = 0f;

    public void Reset(float duration)
    {
        timeLeft = duration;
    }

    void Update()
    {
        if (timeLeft <= 0f)
        {
            return;
        }

        transform.position += movementPerSecond * Time.deltaTime;
        timeLeft -= Time.deltaTime;

        if (timeLeft <= 0f)
        {
            gameObject.SetActive(false);
        }
    }
}
