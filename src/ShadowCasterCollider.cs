/*
 * Builds a grid of one-cell shadow caster objects covering every collider tagged colliderTag.
 * Generate collects those colliders and takes their bounding box snapped to whole units. It tests
 * each unit cell centre with IsHit and optionally clears the container's old casters. It then
 * instantiates the prefab at each hit cell and records each caster's centre in positions, in the
 * same row-major order the children were created. Destructible relies on that matching order to
 * remove a caster when its cell breaks. The grids are also handed to the static Shadow members.
 */
using System.Collections.Generic;
using UnityEngine;
using static Assets.Scripts.DataModel;

public class ShadowCasterCollider : MonoBehaviour
{
    public GameObject shadowCasterPrefab;
    public GameObject shadowCasterPrefabTree;
    public Transform shadowCastersContainer;
    public string colliderTag = "ShadowCaster";
    public bool removePreviouslyGenerated = true;

    /// <summary>
    /// Indexed [x, y] relative to the bottom-left corner of the snapped bounds.
    /// </summary>
    private bool[,] hits;
    public GameObject[,] instances;
    /// <summary>
    /// Caster centres in child order of the container; cleared together with the children.
    /// </summary>
    public List<Vector2> positions;
    // Generates and returns shadow caster objects
    public GameObject[] Generate()
    {
        Debug.Log("### Generating ShadowCasters ###");

        // find all colliders with specified tag
        List<Collider2D> colliders = new List<Collider2D>();
        // Gathers every Collider2D on each tagged object.
        foreach (GameObject o in GameObject.FindGameObjectsWithTag(colliderTag))
        {
            foreach (Collider2D c in o.GetComponents<Collider2D>())
            {
                colliders.Add(c);
            }
        }
        // With nothing to cover, returns an empty array and leaves the old casters and positions
        // in place.
        if (colliders.Count == 0)
        {
            Debug.Log("No colliders found, aborting.");
            return new GameObject[0];
        }

        // calculate bounds of found colliders
        Vector2 downLeft = new Vector2(Mathf.Infinity, Mathf.Infinity);
        Vector2 topRight = new Vector2(Mathf.NegativeInfinity, Mathf.NegativeInfinity);
        foreach (Collider2D c in colliders)
        {
            // Floor and ceiling snap to whole units: a collider spanning -50.3 to 49.2 gives -51
            // to 50, so width 101.
            downLeft.x = Mathf.Min(downLeft.x, Mathf.Floor(c.bounds.min.x));
            downLeft.y = Mathf.Min(downLeft.y, Mathf.Floor(c.bounds.min.y));
            topRight.x = Mathf.Max(topRight.x, Mathf.Ceil(c.bounds.max.x));
            topRight.y = Mathf.Max(topRight.y, Mathf.Ceil(c.bounds.max.y));
        }
        Debug.Log("Bounds: downLeft = (" + downLeft.x + ", " + downLeft.y + ")");
        Debug.Log("Bounds: topRight = (" + topRight.x + ", " + topRight.y + ")");

        // allocate arrays
        int width = Mathf.RoundToInt(topRight.x - downLeft.x);
        int height = Mathf.RoundToInt(topRight.y - downLeft.y);
        hits = new bool[width, height];
        instances = new GameObject[width, height];

        // fill array to detect where we need to render shadow casters
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                // Samples the centre of each unit cell.
                hits[x, y] = IsHit(new Vector2(downLeft.x + x + 0.5f, downLeft.y + y + 0.5f));
            }
        }

        // destroy previously generated shadow casters
        if (removePreviouslyGenerated)
        {
            // The casters are expected to sit in the container; DestroyImmediate removes them in
            // the same frame, before new ones are added, last first so no child is skipped.
            for (int i = shadowCastersContainer.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(shadowCastersContainer.GetChild(i).gameObject);
            }
            // Cleared with the children so indexes keep matching.
            positions.Clear();
        }

        // instantiate objects in our arrays, where we need shadow casters
        for (int y = 0; y < height; y++)
        {
            GameObject instance = null;
            for (int x = 0; x < width; x++)
            {               
                if (hits[x, y])
                {
                    // Parented under the container first, then moved to the cell centre.
                    instance = Instantiate(shadowCasterPrefab, shadowCastersContainer.transform);
                    instance.transform.position = new Vector3(downLeft.x + x + 0.5f, downLeft.y + y + 0.5f, 0f);
                    instances[x, y] = instance;
                }
            }
        }

        Debug.Log("ShadowCasters generated.");
        List<GameObject> shadowCasters = new List<GameObject>();

        for (int i = 0; i < height; i++)
        {
            for (int j = 0; j < width; j++)
            {
                if (instances[j, i] != null)
                {
                    if (!shadowCasters.Contains(instances[j, i]))
                    {
                        shadowCasters.Add(instances[j, i]);
                        // Same y-then-x order as instantiation, so the index in positions matches
                        // the child index when the container started empty.
                        positions.Add(new Vector2(instances[j, i].transform.position.x, instances[j, i].transform.position.y));
                    }
                }  
            }
        }

        Shadow.hits = hits;
        Shadow.shadowCasterPrefab = shadowCasterPrefab;
        Shadow.shadowCastersContainer = shadowCastersContainer;
        Shadow.instances = instances;
        Shadow.removePreviouslyGenerated = removePreviouslyGenerated;
        Debug.Log(shadowCasters.Count);
        return shadowCasters.ToArray();
    }

    // Returns true if we find an object with the specified tag at the position
    bool IsHit(Vector2 pos)
    {

        // Shrinks the test box by 0.2 on each side. For pos (2.5, 3.5) the area runs from (2.2,
        // 3.8) to (2.8, 3.2), so colliders that only touch a cell edge are ignored.
        float scale = 0.2f;

        Vector2 A = new Vector2(pos.x - 0.5f + scale, pos.y + 0.5f - scale);
        Vector2 B = new Vector2(pos.x + 0.5f - scale, pos.y - 0.5f + scale);

        Collider2D[] overlaps = Physics2D.OverlapAreaAll(A, B);
        for(int i =0; i< overlaps.Length; i++)
        {
            Collider2D currentCollider = overlaps[i];
            // Any overlapping collider with the tag counts, not only the ones gathered in
            // Generate.
            if (currentCollider.CompareTag(colliderTag))
                return true;
        }
        return false;
    }
}
