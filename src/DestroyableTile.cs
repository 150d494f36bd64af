/*
 * Tile asset with a serialized life that Destructible uses as a cell's starting hit points.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class DestroyableTile : Tile
{
    [SerializeField]
    private float life;

    public float GetLife()
    {
        return life;
    }
}
