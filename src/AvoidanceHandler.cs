/*
 * In survivor mode, places 54 copies of a prefab in a horizontal row, each turned 180 degrees, and
 * from then on drops one copy chosen at random at a steadily shortening interval. Start builds the
 * row and caches each copy's FallMovementHandler. Update starts a fall when the interval has
 * passed. ReduceSpawnDelay, invoked every 4 seconds, shortens that interval.
 */
using UnityEngine;

public class AvoidanceHandler : MonoBehaviour
{
    public GameObject objectToSpawn;
    public GameObject[] spawnedObjects;
    public FallMovementHandler[] fallMovementHandlers;
    private int numberOfObjectsToSpawn = 54;
    public float startPositionX;
    public float startPositionY;
    /// <summary>
    /// 100 seconds acts as a "not started yet" value: no spike falls until the first
    /// ReduceSpawnDelay call, 4 seconds in, replaces it with 0.6.
    /// </summary>
    private float delayBetweenSpikes = 100f;

    private float lastTimeSpikeActivated;

    // Start is called before the first frame update
    void Start()
    {
        if(GameGlobals.gameMode != GameModes.survivor)
        {
            // Only this component is removed; the GameObject stays, so nothing is spawned or
            // dropped outside survivor mode.
            Destroy(this);
            return;
        }
        spawnedObjects = new GameObject[numberOfObjectsToSpawn];
        fallMovementHandlers = new FallMovementHandler[numberOfObjectsToSpawn];
        for(int i = 0; i < numberOfObjectsToSpawn; i++)
        {
            // Copies sit 0.30 units apart, so the row runs from startPositionX to startPositionX +
            // 15.9.
            spawnedObjects[i] = Instantiate(objectToSpawn, new Vector3(startPositionX + 0.30f*i, startPositionY, 0), Quaternion.Euler(new Vector3(0, 0, 180)));
            fallMovementHandlers[i] = spawnedObjects[i].GetComponent<FallMovementHandler>();
        }
        InvokeRepeating("ReduceSpawnDelay", 4.0f, 4.0f);
        lastTimeSpikeActivated = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if((Time.time - lastTimeSpikeActivated) > delayBetweenSpikes)
        {
            // The integer overload excludes the maximum, giving indices 0 to 53. An already
            // falling copy can be picked again.
            int randomNummber = Random.Range(0, numberOfObjectsToSpawn);
            fallMovementHandlers[randomNummber].isFalling = true;
            lastTimeSpikeActivated = Time.time;
        }
        
    }

    private void ReduceSpawnDelay() {
        // Trace: 100 becomes 0.6 at 4 s, then drops by 0.05 per call to about 0.5, by 0.025 down
        // to about 0.1, and then by 0.01. The clamp keeps it at or above 0, where Update starts a
        // fall on nearly every frame.
        if(delayBetweenSpikes == 100)
        {
            delayBetweenSpikes = 0.6f;
        }else if (delayBetweenSpikes > 0.5)
        {
            delayBetweenSpikes -= 0.05f;
        }
        else if (delayBetweenSpikes > 0.1)
        {
            delayBetweenSpikes -= 0.025f;

        }
        else
        {
            delayBetweenSpikes -= 0.01f;

        }
        delayBetweenSpikes = Mathf.Clamp(delayBetweenSpikes, 0, 3);
    }
}
