using UnityEngine;

/// <summary>
/// Sets the TweenPosition from the start position to start plus tweenAmount, using duration.
/// </summary>
public class MovableObstacle : MonoBehaviour 
{
    TweenPosition tweenPosition;
    public Vector3 tweenAmount;
    public float duration;

	// Use this for initialization
	void Start () 
    {
        // Requires a TweenPosition on the same object or Start throws.
        tweenPosition = gameObject.GetComponent<TweenPosition>();
        tweenPosition.duration = duration;
        tweenPosition.from = transform.position;
        tweenPosition.to = transform.position + tweenAmount;

        tweenPosition.Play(true);
	}
	
	// Update is called once per frame
	void Update () 
    {
	}
}
