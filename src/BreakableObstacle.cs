/*
 * Breaks an obstacle apart on its first collision or on an OnStartDestroyObject call from other
 * code. The child parts crack at once, and half a second later each part is enabled and sent
 * downward at breakupSpeed, and the root object is destroyed. The destructionStarted flag turns
 * any later hit or call into a no-op.
 */
using UnityEngine;

public class BreakableObstacle : MonoBehaviour 
{
    private BreakableObstaclePart[] breakableObstacleParts;
    private bool destructionStarted = false;
    Vector3 breakupDirection = new Vector3(0, -1, 0);
    float breakupSpeed = 0.3f;

    // Use this for initialization
    void Start()
    {
        // Parts are gathered once here and disabled, so they stay inactive until the breakup.
        breakableObstacleParts = gameObject.GetComponentsInChildren<BreakableObstaclePart>();

        for (int i = 0; i < breakableObstacleParts.Length; i++)
        {
            breakableObstacleParts[i].enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnCollisionEnter2D(Collision2D collision2D)
    {
        OnStartDestroyObject();
    }

    public void OnStartDestroyObject()
    {
        if (destructionStarted)
        {
            return;   
        }

        CrackObject();
        // DestroyObject is invoked by its name as a string, so renaming that method would silently
        // stop the delayed breakup.
        Invoke("DestroyObject", 0.5f);
        destructionStarted = true;
    }

    private void CrackObject()
    {
        for (int i = 0; i < breakableObstacleParts.Length; i++)
        {
            breakableObstacleParts[i].Crack();
        }
    }

    private void DestroyRoot()
    {
        Destroy(gameObject);
    }

    private void DestroyObject()
    {
        breakupDirection.Normalize();

        for (int i = 0; i < breakableObstacleParts.Length; i++)
        {
            breakableObstacleParts[i].enabled = true;
            breakableObstacleParts[i].Breakup(breakupDirection, breakupSpeed);
        }

        DestroyRoot();
    }

} // BreakableObstacle
