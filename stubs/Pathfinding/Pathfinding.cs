// Small working replacement for the A* pathfinding package: AstarPath holds a grid graph that Scan
// marks walkable where no obstacle collider lies, and Seeker runs A* over it.
using System;
using System.Collections.Generic;
using UnityEngine;

// The global namespace, as in the package.
public class AstarPath : MonoBehaviour
{
    // The grid graph, set by the scene: size in nodes of one unit, centred on the origin, and obstacle layers.
    public int width, depth;
    public LayerMask obstacles;
    internal bool[,] walkable;

    internal Vector3 Node(int x, int y) => new Vector3(x + 0.5f - width / 2f, y + 0.5f - depth / 2f, 0);

    internal (int, int) Nearest(Vector3 p) => (
        Math.Clamp((int)Math.Floor(p.x + width / 2f), 0, width - 1),
        Math.Clamp((int)Math.Floor(p.y + depth / 2f), 0, depth - 1));

    /// <summary>Marks each node walkable when no obstacle collider overlaps its square.</summary>
    public void Scan()
    {
        walkable = new bool[width, depth];
        var half = new Vector2(0.5f, 0.5f);
        for (int x = 0; x < width; x++)
            for (int y = 0; y < depth; y++)
            {
                walkable[x, y] = true;
                foreach (var c in Physics2D.OverlapAreaAll((Vector2)Node(x, y) - half, (Vector2)Node(x, y) + half))
                    if ((obstacles & (1 << c.gameObject.layer)) != 0) walkable[x, y] = false;
            }
    }
}

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        /// <summary>The node centres from start to end; empty when no route exists.</summary>
        public List<Vector3> vectorPath = new List<Vector3>();
    }

    public class Seeker : MonoBehaviour
    {
        /// <summary>Paths are searched at once, so nothing is ever pending.</summary>
        public bool IsDone() => true;

        /// <summary>A* over the walkable nodes (8 neighbours, no cutting corners) from the node nearest start to the walkable node nearest end.</summary>
        public void StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            var path = new Path();
            var graph = FindObjectOfType<AstarPath>();
            if (graph != null && graph.walkable != null) Search(graph, start, end, path.vectorPath);
            callback(path);
        }

        static void Search(AstarPath g, Vector3 start, Vector3 end, List<Vector3> result)
        {
            int w = g.width, h = g.depth;
            var (sx, sy) = g.Nearest(start);
            var (ex, ey) = g.Nearest(end);
            if (!g.walkable[ex, ey])
            {
                float best = float.MaxValue;
                for (int x = 0; x < w; x++)
                    for (int y = 0; y < h; y++)
                    {
                        float d = (g.Node(x, y) - end).magnitude;
                        if (g.walkable[x, y] && d < best) { best = d; ex = x; ey = y; }
                    }
                if (best == float.MaxValue) return;
            }
            var cost = new float[w, h];
            var from = new int[w, h];
            for (int x = 0; x < w; x++) for (int y = 0; y < h; y++) cost[x, y] = float.MaxValue;
            var open = new PriorityQueue<(int, int), float>();
            cost[sx, sy] = 0;
            open.Enqueue((sx, sy), 0);
            while (open.TryDequeue(out var node, out _))
            {
                var (x, y) = node;
                if (x == ex && y == ey)
                {
                    for (int n = x * h + y; ; n = from[n / h, n % h])
                    {
                        result.Insert(0, g.Node(n / h, n % h));
                        if (n == sx * h + sy) return;
                    }
                }
                for (int dx = -1; dx <= 1; dx++)
                    for (int dy = -1; dy <= 1; dy++)
                    {
                        int nx = x + dx, ny = y + dy;
                        if ((dx == 0 && dy == 0) || nx < 0 || ny < 0 || nx >= w || ny >= h || !g.walkable[nx, ny]) continue;
                        if (dx != 0 && dy != 0 && (!g.walkable[x + dx, y] || !g.walkable[x, y + dy])) continue;
                        float c = cost[x, y] + (dx != 0 && dy != 0 ? 1.4142f : 1);
                        if (c >= cost[nx, ny]) continue;
                        cost[nx, ny] = c;
                        from[nx, ny] = x * h + y;
                        float hx = Math.Abs(nx - ex), hy = Math.Abs(ny - ey);
                        open.Enqueue((nx, ny), c + Math.Max(hx, hy) + 0.4142f * Math.Min(hx, hy));
                    }
            }
        }
    }
}
