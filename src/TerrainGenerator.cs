/*
 * Paints the ground tilemap once at Start. It picks a random tile for each cell from one of three
 * lists by the parent Map's noise: grass above GRASS, transition tiles above TRANSITION, future
 * tiles otherwise. It walks the same grid and noise as CollidingForegroundGenerator, so the ground
 * lines up with the collidable layer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class TerrainGenerator : MonoBehaviour
{
    [SerializeField]
    private List<Tile> grassTiles;

    [SerializeField]
    private List<Tile> transitionGrassToFutureTiles;

    [SerializeField]
    private List<Tile> futureTiles;

    private Tilemap tilemap;
    private Map parent;

    // Start is called before the first frame update
    void Start()
    {
        parent = transform.parent.GetComponent<Map>();
        tilemap = GetComponent<Tilemap>();
        Generation();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void Generation()
    {
        
        for(int x = -parent.width / 2; x < parent.width / 2; x++)
        {
            for(int y = -parent.height / 2; y < parent.height / 2; y++)
            {

                float noiseValue = parent.GetTileValue(x, y);

                if(noiseValue > Map.Levels.GRASS)
                {
                    // Integer ranges exclude their maximum. With 4 grass tiles, 0–3 minus 0–7
                    // gives -7 to 3. After clamping, 26 of the 32 equal pairs give index 0 (about
                    // 81%), and indexes 1, 2 and 3 get 3, 2 and 1.
                    int tileIndex = Random.Range(0, grassTiles.Count) - Random.Range(0, 2 * grassTiles.Count);
                    // The largest difference is Count - 1, so clamping to Count never yields an
                    // out-of-range index.
                    tileIndex = Mathf.Clamp(tileIndex, 0, grassTiles.Count);
                    tilemap.SetTile(new Vector3Int(x, y, 0), grassTiles[tileIndex]);
                    continue;
                }
                if (noiseValue <= Map.Levels.GRASS && noiseValue > Map.Levels.TRANSITION)
                {
                    int tileIndex = Random.Range(0, transitionGrassToFutureTiles.Count);
                    tilemap.SetTile(new Vector3Int(x, y, 0), transitionGrassToFutureTiles[tileIndex]);
                    continue;
                }

                // Everything at or below TRANSITION falls through to the future tiles.
                int tileIndex2 = Random.Range(0, futureTiles.Count);
                tilemap.SetTile(new Vector3Int(x, y, 0), futureTiles[tileIndex2]);
                continue;


            }
        }
    }
}
