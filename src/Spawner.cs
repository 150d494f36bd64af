using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    // abstract class representing one phase in the game
    public abstract class Phase{
        public float crab;
        public float sniper;
        public float tank;
    }

    // Phase one contains mostly crabs
    public class PhaseOne : Phase {
        /// <summary>
        /// Thresholds are cumulative: the roll is tested against tank, then sniper, then crab, so
        /// here 40% snipers and 60% crabs.
        /// </summary>
        public PhaseOne() {
            crab = 1.0f;
            sniper = 0.4f;
            tank = 0.0f;
        }
    }

    // Phase 2 contains a lot of sniper
    public class PhaseTwo : Phase {
        public PhaseTwo() {
            // Gives 20% tanks, 30% snipers (0.2 to 0.5) and 50% crabs (0.5 to 1.0).
            crab = 1.0f;
            sniper = 0.5f;
            tank = 0.2f;
        }
    }

    [SerializeField]
    private List<GameObject> objectsToSpawn = new List<GameObject>(); 
     private float timeToSpawn = 2f;
    private float currentTimeToSpawn = 0;
    /// <summary>
    /// Filled once in Start, so spawn points added later are not used.
    /// </summary>
    private List<Vector3> spawnPoints = new List<Vector3>();

    // Constants representing the index of the sprite to spawn
    private const int crabIndex = 0;
    private const int sniperIndex = 1;
    private const int tankIndex = 2;
    private GameManager gameManager;
    
    void Start()
    {
        // Set currentTimeToSpawn to timeToSpawn
        currentTimeToSpawn = timeToSpawn;
        // Grant the GameManager
        gameManager = FindObjectOfType<GameManager>();

        // Save the spawnPoints
        findSpawnPoints();
    }

    void Update()
    {
        // If time is remaining keep waiting
        if(currentTimeToSpawn > 0)
        {
            currentTimeToSpawn -= Time.deltaTime;
            return;
        }
        // otherwise spawn
        SpawnObject();
        // Resetting after spawning gives one spawn every 2 seconds.
        currentTimeToSpawn = timeToSpawn;
    }

    public void SpawnObject()
    {
        Phase p;
        
        // Decide wich phase we are in 
        if(gameManager.phaseLevel == 0)
        {
            p = new PhaseOne();
        }
        else{
            p = new PhaseTwo();
        }
        
        // Generate random point to use
        int index = Random.Range(0, spawnPoints.Count);
        
        // The roll is inclusive of 1.0, which the crab threshold of 1.0 still covers.
        float rand = Random.Range(0f, 1f);

        // If test case passed tank should be spawned
        if(rand <= p.tank)
        {
            Instantiate(objectsToSpawn[tankIndex], spawnPoints[index], Quaternion.identity);
        }
        // Spawn Snipe
        else if(rand <= p.sniper)
        {
            Instantiate(objectsToSpawn[sniperIndex], spawnPoints[index], Quaternion.identity);
        }
        // Spawn crab
        else if(rand <= p.crab)
        {
            Instantiate(objectsToSpawn[crabIndex], spawnPoints[index], Quaternion.identity);
        }
    }

    // Method that save every spawnPoint in the level
    void findSpawnPoints()
    {
        SpawnPoint[] points = FindObjectsOfType<SpawnPoint>();
        foreach (SpawnPoint point in points)
        {
            spawnPoints.Add(point.transform.position);
        }
    }
}
