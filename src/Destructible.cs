/*
 * Breaks cells of this tilemap when objects tagged Bullet collide with it and tracks damage per
 * cell. The collision handler offsets the first contact point half a cell along the contact normal
 * to pick the hit cell. DestroyTerrain skips tiles whose names are in the indestructible list, and
 * ChangeLife lowers that cell's counter by one. At zero the tile is cleared and the matching
 * shadow caster under the ShadowCasterCollider is destroyed. Otherwise a wall tile is swapped for
 * a damaged tile from the TileSet.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class Destructible : MonoBehaviour
{
    /// <summary>
    /// Keyed by the cell, so each cell keeps its own life counter.
    /// </summary>
    private Dictionary<Vector3Int, float> destroyableTileLife = new Dictionary<Vector3Int, float>();

    private Tilemap tilemap;

    private Vector3 pos;

    [SerializeField]
    private TileSet tileSet;

    [SerializeField]
    private ShadowCasterCollider collider;

    [SerializeField]
    private List<Tile> indestructableTiles;

    /// <summary>
    /// Filled from the tile names in Start; tiles are matched by name, so any tile sharing a listed
    /// name is protected.
    /// </summary>
    List<string> indTilesId = new List<string>();


    // Start is called before the first frame update
    void Start()
    {
        tilemap = GetComponent<Tilemap>();
        
        // With no list assigned, the name list stays empty.
        if (indestructableTiles == null) return;

        foreach (var item in indestructableTiles)
        {
            indTilesId.Add(item.name);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Bullet"))
        {
            Vector3 hitPos = Vector3.zero;

            // Only the first contact is used.
            ContactPoint2D contactPoint = collision.contacts[0];

            // With a cell size of 1, a contact at x 3.0 with normal x 1 gives 3.5, the centre
            // column of cell 3.
            hitPos.x = (contactPoint.point.x + tilemap.cellSize.x / 2 * contactPoint.normal.x);
            hitPos.y = (contactPoint.point.y + tilemap.cellSize.y / 2 * contactPoint.normal.y);

            DestroyTerrain(hitPos);
        }
    }

    private void DestroyTerrain(Vector3 hitPos)
    {

        TileBase tile = tilemap.GetTile(tilemap.WorldToCell(hitPos));
        if (indestructableTiles != null && tile != null && indTilesId.Contains(tile.name))
        {
            return;
        }

        if (tile != null)
        {
            // Each bullet does 1 damage.
            if (ChangeLife(tile, hitPos, 1) <= 0)
            {
                tilemap.SetTile(tilemap.WorldToCell(hitPos), null);
            }
            else if (tile.name.Contains("wall") && tile as DestroyableTile != null)
            {
                // Index comes from the starting life of the tile now in the cell, not the
                // remaining counter, so a wall with life 3 becomes Walltiles[1]. The cell's
                // counter survives the swap because it is keyed by cell.
                tilemap.SetTile(
                    tilemap.WorldToCell(hitPos),
                    tileSet.GetWallTile()[(int)(tile as DestroyableTile).GetLife() - 2]
                    );
            }
        }
    }

    private float ChangeLife(TileBase tile, Vector3 hitPos, float damage)
    {
        Vector3Int id = tilemap.WorldToCell(hitPos);
        // Tiles that are not DestroyableTile start at 1 life and break on the first hit.
        float start_life = tile as DestroyableTile == null ? 1 : (tile as DestroyableTile).GetLife();

        if (!destroyableTileLife.ContainsKey(id))
        {
            
            // Counter is created lazily on the first hit.
            destroyableTileLife.Add(id, start_life);
        }

        float newLife = destroyableTileLife[id] - damage;

        if (newLife <= 0)
        {
            // Dropping the entry lets any later tile in this cell start from its own full life.
            destroyableTileLife.Remove(id);
            // Rebuilds the cell centre from the floored hit position, the same integer-plus-0.5
            // form ShadowCasterCollider stores; this assumes unit cells on integer coordinates.
            Vector2 position = new Vector2(Mathf.FloorToInt(hitPos.x) + 0.5f, Mathf.FloorToInt(hitPos.y) + 0.5f);
            for (int j = 0; j < collider.positions.Count; j++)
            {
                // Exact float equality works because both sides are integers plus 0.5; it relies
                // on the collider child order matching the positions list, which removing the
                // child at once keeps when several cells break in one frame.
                if (collider.positions[j] == position)
                {
                    DestroyImmediate(collider.shadowCastersContainer.GetChild(j).gameObject);

                    collider.positions.RemoveAt(j);
                }
            }

        }
        else
        {
            destroyableTileLife[id] = newLife;
        }

        return newLife;
    }
}
