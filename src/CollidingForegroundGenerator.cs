/*
 * Fills this tilemap with collidable terrain from the parent Map's noise and places time objects,
 * spawn points and turrets on it. After that it rebuilds the A* graph and the shadow casters.
 * Start reads the Map and Tilemap and runs Generation synchronously. It then starts a coroutine
 * that waits for isReady, which Update sets, so Scan and Generate run only after this component's
 * first Update rather than inside Start. Generation walks the Map's width by height grid centred
 * on the origin. It subtracts a distance falloff from the noise so the outer cells become a border
 * ring or stay empty, and it uses the position lists to keep placed objects apart.
 */
using Pathfinding;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class CollidingForegroundGenerator : MonoBehaviour
{

    /// <summary>
    /// Centres (cell plus half a cell) of objects placed so far; the Nearby checks compare only
    /// against objects placed earlier in the scan.
    /// </summary>
    private List<Vector2> turretPositions = new List<Vector2>();
    private List<Vector2> timeElementsPos = new List<Vector2>();
    public List<Vector2> spawnPointsPos = new List<Vector2>();
    private Tilemap tilemap;
    private Map parent;

    [SerializeField]
    private Tile Barrier;

    [SerializeField]
    private ShadowCasterCollider ShadowCollider;

    [SerializeField]
    private Tile undestructableTile;

    [SerializeField]
    private TurrelShooter turret;

    [SerializeField]
    private GameObject bullet;

    [SerializeField]
    private GameObject timeObject;

    [SerializeField]
    private SpawnPoint spawnPoint;

    [SerializeField]
    private AstarPath astar;

    /// <summary>
    /// Set by the first Update and read by the coroutine's WaitUntil.
    /// </summary>
    private bool isReady = false;

    private bool IsGeneratorReady()
    {
        return isReady;
    }

    private IEnumerator startGenerate()
    {
        
        yield return new WaitUntil(IsGeneratorReady);
        astar.Scan();
        ShadowCollider.Generate();
    }


    
    void Start()
    {
        parent = transform.parent.GetComponent<Map>();
        tilemap = GetComponent<Tilemap>();
        Generation();
        StartCoroutine(startGenerate());
    }

    // Update is called once per frame
    void Update()
    {
        if (!isReady)
        {
            isReady = true;
        }
    }

    void Generation()
    {

        // Integer division truncates toward zero, so a width of 100 gives x from -50 to 49, and a
        // width of 101 gives the same range.
        for (int x = -parent.width / 2; x < parent.width / 2; x++)
        {
            for (int y = -parent.height / 2; y < parent.height / 2; y++)
            {

                // Skips every cell within Manhattan distance 30 of the origin, which keeps the
                // centre free of terrain and objects.
                if (IsTooCloseToSpawn(x, y))
                {
                    continue;
                }

                Vector3 pos = new Vector3(x, y, 0);
                float noiseValue = parent.GetTileValue(x, y);
                float strength = 5.2f;
                // Falloff grows with distance over the map diagonal; on a 100 by 100 map (diagonal
                // about 141.4), cell (40,0) gets 5.2*40/141.4 ≈ 1.47, so a noise value of 0.48
                // becomes about -0.99.
                float distanceMap = strength * pos.magnitude / Mathf.Sqrt(parent.width * parent.width + parent.height * parent.height);
                float newValue = noiseValue - distanceMap;

                // The threshold works out to -1 - 2.08*0.02 = -1.0416; cells below it stay empty.
                if(newValue <= -1 - strength/2.5f * Map.Levels.BORDER/1.5)
                {
                    continue;
                }
                // Values between -1.0416 and -0.97 form the indestructible border ring, so the
                // -0.99 cell above gets undestructableTile.
                if (newValue < -1 + Map.Levels.BORDER)
                {
                    
                    tilemap.SetTile(new Vector3Int(x, y, 0), undestructableTile);
                   
                    continue;
                }
                
                

                // Compares raw noise, not the falloff value, against 0.3. Only noise in 0.26–0.28
                // or 0.32–0.34 places a barrier, which draws thin outlines rather than filled
                // areas. The checks below are independent, so one cell can get several things.
                float diff = Mathf.Abs(noiseValue - Map.AdaptiveEnvironment.BARRIER);
                if (diff < 0.04 && diff > 0.02)
                {
                    tilemap.SetTile(new Vector3Int(x, y, 0), Barrier);
                }

                diff = Mathf.Abs(noiseValue - Map.Spawn.TIME_ELEMENT);
                // A band of ±0.001 around 0.5, so time objects are rare.
                if (diff < 0.001)
                {
                    Instantiate(timeObject, pos + new Vector3(0.5f, 0.5f, 0), transform.rotation);
                    timeElementsPos.Add(pos + new Vector3(0.5f, 0.5f, 0));
                }

                diff = Mathf.Abs(noiseValue - Map.AdaptiveEnvironment.SPAWN_POINT_1);
                // The first spawn kind needs Manhattan distance of at least 50. It also needs no
                // turret or spawn point within 30 and no time object within 5.
                if (diff < 0.01 && !IsTooCloseToSpawn(x, y, 50) && !TurretsNearby(pos, 30) && !SpawnPointsNearby(pos, 30) && !TimeElementNearby(pos))
                {
                    Instantiate(spawnPoint, pos + new Vector3(0.5f, 0.5f, 0), transform.rotation);
                    spawnPointsPos.Add(pos + new Vector3(0.5f, 0.5f, 0));
                }
                
                diff = Mathf.Abs(noiseValue - Map.AdaptiveEnvironment.SPAWN_POINT_2);
                // The second kind has the same spacing rules but must lie within Manhattan
                // distance 50, which with the earlier skip means a band between 30 and 50.
                if (diff < 0.01 && IsTooCloseToSpawn(x, y, 50) && !TurretsNearby(pos, 30) && !SpawnPointsNearby(pos, 30) && !TimeElementNearby(pos))
                {
                    Instantiate(spawnPoint, pos + new Vector3(0.5f , 0.5f), transform.rotation);
                    spawnPointsPos.Add(pos + new Vector3(0.5f, 0.5f, 0));
                }

                diff = Mathf.Abs(noiseValue - Map.AdaptiveEnvironment.TURRET);
                // Wide band of ±0.15 around 0.1. It is kept sparse only by the default 10-unit
                // spacing between turrets.
                if (diff < 0.15 && !TurretsNearby(pos))
                {
                    // Values are set on the referenced turret before Instantiate so each clone
                    // starts with them.
                    turret.shootingSpeed = 16;
                    turret.bullet = bullet;
                    Instantiate(turret, pos + new Vector3(0.5f, 0.5f, 0), transform.rotation);
                    turretPositions.Add(pos + new Vector3(0.5f, 0.5f, 0));
                }
            }
        }
    }

    /// <summary>
    /// Each Nearby helper is a linear scan with strict Euclidean less-than, so an object exactly at
    /// the distance does not block placement.
    /// </summary>
    private bool TurretsNearby(Vector3 position, int distance = 10)
    {
        foreach (var tile in turretPositions)
        {
            if (((Vector3)tile - position).magnitude < distance) return true;
        }

        return false;
    }

    private bool TimeElementNearby(Vector3 position, int distance = 5)
    {
        foreach (var tile in timeElementsPos)
        {
            if (((Vector3)tile - position).magnitude < distance) return true;
        }

        return false;
    }

    private bool SpawnPointsNearby(Vector3 position, int distance = 5)
    {
        foreach (var tile in spawnPointsPos)
        {
            if (((Vector3)tile - position).magnitude < distance) return true;
        }

        return false;
    }


    /// <summary>
    /// Manhattan distance: for (20,15), 20+15 = 35 is not below 30, so it returns false.
    /// </summary>
    private bool IsTooCloseToSpawn(int x, int y, int distance = 30)
    {
        if (Mathf.Abs(x) + Mathf.Abs(y) < distance)
        {
            return true;
        }

        return false;
    }
}
