/*
 * Holds the wall tile array that Destructible indexes by a wall tile's life minus two to show
 * damage.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class TileSet : MonoBehaviour
{
    [SerializeField]
    Tile[] Walltiles;

    public Tile[] GetWallTile()
    {
        return Walltiles;
    }

}
