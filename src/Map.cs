/*
 * Holds the map size, two Perlin noise samplers and the threshold constants the generators compare
 * noise against. Seeds are random scales chosen once, when Seeds is first used, so each run lays
 * out differently.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class Map : MonoBehaviour
{
    public int width = 100;
    public int height = 100;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    Vector2 GetTerrainPosition(int x, int y)
    {
        // Shifts both axes by width and divides by the random scale; with width 100 and PERLIN 25,
        // x -50 maps to 50/25 = 2.
        return new Vector2((x + width) / Seeds.PERLIN, (y + width) / Seeds.PERLIN);
    }
    Vector2 GetForrestPosition(int x, int y)
    {
        return new Vector2((x + width) / Seeds.FORREST, (y + width) / Seeds.FORREST);
    }

    public float GetTileValue(int x, int y)
    {

        var conf = GetTerrainPosition(x, y);

        // Unity's Perlin noise gives values roughly from 0 to 1, which the thresholds below
        // assume.
        return Mathf.PerlinNoise(conf.x, conf.y);
    }

    public static float ForrestLevel = 2f;

    public float GetForrestValue(int x, int y)
    {

        var conf = GetForrestPosition(x, y);

        return Mathf.PerlinNoise(conf.x, conf.y);
    }

    public static class Levels 
    {
        public static float GRASS = 0.5f;
        public static float TRANSITION = 0.4f;
        public static float FUTURE = 0.05f;
        public static float BORDER = 0.03f;
    }

    public static class AdaptiveEnvironment
    {
        public static float BARRIER = 0.3f;
        public static float TURRET = 0.1f;
        public static float SPAWN_POINT_1 = 0.9f;
        public static float SPAWN_POINT_2 = 0.4f;

    }


    public static class Spawn
    {
        public static float TIME_ELEMENT = 0.5f;
    }
    public class Seeds
    {
        /// <summary>
        /// Static initializers run once per run, so every call within a session uses the same
        /// scales.
        /// </summary>
        public static float PERLIN = UnityEngine.Random.Range(20f, 30f);
        public static float FORREST = UnityEngine.Random.Range(5f, 10f);
    }
}
