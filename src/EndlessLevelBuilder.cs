/*
 * Builds an endless run once at start and then culls it. Outside endless mode the component
 * removes itself. Otherwise it lays out 70 random, inactive pieces 35 units apart, starting at
 * x=35, puts a flag in every second piece and an end piece at x=2485. After that, every half
 * second it keeps active only the pieces near the player.
 */
using UnityEngine;

public class EndlessLevelBuilder : MonoBehaviour {
	
	public GameObject[] levelPieces;
	public GameObject flag;
	public GameObject endPiece;
	
	private GameObject[] instantiatedPieces;
	private Transform playerTransform;
	
	private int levelPiecesCount = 70;

	public float debugDistance;

	private int lastIndex = -1;

	// Use this for initialization
	void Start () {
		
		if (GameGlobals.gameMode != GameModes.endless)
		{
			Destroy (this);
			return;
		}

		playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
		
		bool flagPutToScene = true;
		instantiatedPieces = new GameObject[levelPiecesCount];

		for (int i = 0; i < levelPiecesCount; i++)
		{
			int index = GenerateRandomIndex();
			
			// Rerolls until the pick differs from the previous piece, so the same prefab does not
			// appear twice in a row.
			while (lastIndex == index) 
			{
				index = GenerateRandomIndex();
			}

			instantiatedPieces[i] = (GameObject)Instantiate(levelPieces[index], new Vector3(i*35+35,0f,0f), Quaternion.identity);
			instantiatedPieces[i].name = instantiatedPieces[i].name+"_"+i;
			instantiatedPieces[i].SetActive(false);

			lastIndex = index;

			// flagPutToScene starts true, so piece 0 gets no flag, piece 1 gets one at
			// x=35+35+17=87, piece 2 none, and so on: only odd indices get flags.
			if (!flagPutToScene)
			{
				GameObject go = (GameObject)Instantiate(flag, new Vector3(i*35+35+17,-2.311f,0f), Quaternion.identity);
				flagPutToScene = true;
			}
			else
			{
				flagPutToScene = false;
			}
		}
		
		GameObject go2 = (GameObject)Instantiate(endPiece, new Vector3(levelPiecesCount*35+35,0f,0f), Quaternion.identity);
		
		InvokeRepeating("EnablePiecesCloseToThePlayer", 0.5f, 0.5f);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private int GenerateRandomIndex()
	{
		int index = Random.Range(0, levelPieces.Length);

		return index;
	}

	private void EnablePiecesCloseToThePlayer()
	{
		if (playerTransform != null)
		{
			float playerX = playerTransform.position.x;

			debugDistance = Mathf.Abs(playerX - instantiatedPieces[0].transform.position.x);

			for (int i = 0; i < instantiatedPieces.Length; i++)
			{
				// A piece at x=105 is active while the player is strictly between x=70 and x=140,
				// so two neighbouring pieces are usually on together.
				if (Mathf.Abs(playerX - instantiatedPieces[i].transform.position.x) < 35)
				{
					instantiatedPieces[i].SetActive(true);
				}
				else
				{
					instantiatedPieces[i].SetActive(false);
				}
			}
		}
	}
}
