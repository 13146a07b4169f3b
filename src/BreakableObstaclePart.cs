using UnityEngine;

public class BreakableObstaclePart : MonoBehaviour {

	//The new cracked sprite
	public Sprite crackedSprite;

	//Movement direction
	public Vector3 movementDirection = new Vector3(0,1,0);
	//Defines the object movement curve
	public AnimationCurve motionCurve = AnimationCurve.Linear(0,0,1,1);

	//rotation
	Vector3 rotationAxis = new Vector3(0, 0, 1);
	float rotationAmount;

	//gravity
	Vector3 gravityEffect = new Vector3(0,0,0);

	private bool isBreakUpActivated = false;
	private Vector3 tmpPosition;
	private float percentAge;
	private Vector3 objectBaseDirection;
	private float objectBaseMovementSpeed;

	//Fading and destroying the object
	private float fadeSpeed = 0.8f; //fade out speed
	private Color objectColor;
	private SpriteRenderer spriteRenderer;

	public AudioSource audioSourceBreak;
	public AudioSource audioSourceCrack;


	//------INITIALIZATION :
	void Awake(){
		//Get the sprite renderer component
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	// Use this for initialization
	void Start () {
		objectColor = spriteRenderer.color;
		// The default (0,1,0) becomes (0,0.2,0), which Update subtracts, so the part drifts
		// downward.
		movementDirection = movementDirection * 0.2f;
	}

	void TestBreakup(){
		Breakup(new Vector3(-1, 0, 0), 1);
	}
	//------------//
	
	//Use this for updates
	void Update () {

		//If the object breakup is activated 
		if(isBreakUpActivated) {
			percentAge += Time.deltaTime;
			// Clamped so the curve is only read between 0 and 1; after one second it holds its
			// last key.
			percentAge = Mathf.Clamp01(percentAge);
 
			//Gravity update
			gravityEffect.y = Physics2D.gravity.y * -0.05f;

			//Motion via keyframe curve 
			float curveValue = motionCurve.Evaluate(percentAge);


			//Obstacle movement vector
			tmpPosition = transform.position - ((movementDirection * (curveValue * Time.deltaTime)) + (gravityEffect * Time.deltaTime));
			//Base movement vector
			tmpPosition += -(objectBaseDirection * (objectBaseMovementSpeed * Time.deltaTime * 2));

			//Position update
			transform.position = tmpPosition;


			//Rotation update
			transform.Rotate(rotationAxis, rotationAmount);

			FadeOutAndDestroy();
		}

	}

	public void Breakup(Vector3 objectBaseDirection_, float objectBaseMovementSpeed_) {
		// Negated here and again in Update, so the part drifts along the given direction at twice
		// the speed; Breakup((-1,0,0), 1) moves it left 2 units per second.
		objectBaseDirection = objectBaseDirection_ * -1;
		objectBaseMovementSpeed = objectBaseMovementSpeed_;

		//unparent the part
		 transform.parent = null;

		isBreakUpActivated = true;

		//Randomize rotation
		rotationAmount = Random.Range(-1f, 1f); //the bigger difference, the more chaotic the rotation

		if (audioSourceBreak != null) {
			audioSourceBreak.pitch = Random.Range(0.5f, 0.7f);
			audioSourceBreak.Play();
		}
	}

	public void Crack() {
		if (audioSourceCrack != null) {
			audioSourceCrack.pitch = Random.Range(0.9f, 1.1f);
			audioSourceCrack.Play();
		}
		spriteRenderer.sprite = crackedSprite;
	}

	//Fade out and destroy los pedazos
	void FadeOutAndDestroy(){
		objectColor = spriteRenderer.color;
		objectColor.a -= (fadeSpeed * Time.deltaTime);
		spriteRenderer.color = objectColor;
		// Starting from alpha 1 at 0.8 per second, this happens after about 1.25 seconds.
		if(spriteRenderer.color.a < 0){
			Destroy(gameObject);
		}
	}
}
