/*
 * Stacks pooled blocks upward in survivor mode and removes the component in any other mode. Start
 * creates 100 random prefabs, inactive and far off screen, and finds the Death-tagged object named
 * BottomKillerPlatform. Update spawns a block 9.5 units above the last one while this object is no
 * more than 5 units below it. It deactivates blocks more than 19 units under the killer platform,
 * which returns them to the pool.
 */
using UnityEngine;

public class SurvivorFallingGameHandler : MonoBehaviour {

	public GameObject[] prefabsToSpawn;
	public GameObject[] spawnedObjects;

	int poolSize = 100;

	const float tileGroupSizeY = 9.5f;
	float lastSpawnPositionY;
	
	Vector2 offScreenSpawnLocation = new Vector2(0f, 1000f);
	Transform bottomKillerPlatformTransform;

	// Use this for initialization
	void Start () 
	{
		if (GameGlobals.gameMode != GameModes.survivor)
		{
			Destroy(this);
			return;
		}

		spawnedObjects = new GameObject[poolSize];

		for (int i = 0; i < poolSize; i++ )
		{
			spawnedObjects[i] = (GameObject)Instantiate(prefabsToSpawn[Random.Range(0, prefabsToSpawn.Length)], offScreenSpawnLocation, Quaternion.identity);
			spawnedObjects[i].SetActive(false);
		}
		
		GameObject[] killerObjects = GameObject.FindGameObjectsWithTag("Death");

		for (int i = 0; i < killerObjects.Length; i++)
		{
			if (killerObjects[i].name == "BottomKillerPlatform")
			{
				bottomKillerPlatformTransform = killerObjects[i].transform;
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// With the last block at y=19, spawning continues while this object stays above y=14.
		if (transform.position.y-lastSpawnPositionY > -5f)
		{
			Spawn();
		}

		for (int i = 0; i < spawnedObjects.Length; i++)
		{
			if (spawnedObjects[i].activeInHierarchy)
			{
				if (bottomKillerPlatformTransform.position.y - spawnedObjects[i].transform.position.y > 19)
				{
					spawnedObjects[i].SetActive(false);
				}
			}
		}
	}

	void Spawn()
	{
		// Tries one random slot; if that slot is already active, nothing spawns and Update tries
		// again next frame.
		int index = Random.Range(0, spawnedObjects.Length);

		if (!spawnedObjects[index].activeInHierarchy)
		{
			// Each block goes exactly one group height above the previous spawn, so blocks stack
			// at 9.5, 19, 28.5 and so on.
			spawnedObjects[index].transform.position = new Vector3(0, lastSpawnPositionY+tileGroupSizeY, 0);
			spawnedObjects[index].SetActive(true);
			lastSpawnPositionY = spawnedObjects[index].transform.position.y;

			CGUtils.DebugLog("New tile block spawned");
		}
	}
}
