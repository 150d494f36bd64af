// Stand-in for Unity's 2-D physics, kept plain: bodies move by their velocity, colliders report
// entering each other, no forces and no pushing apart. Also the Tilemap and its tiles.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public Vector2 position => transform.position;
    }

    public abstract class Collider2D : Component
    {
        public bool isTrigger;
        internal Rigidbody2D body => GetComponentInParent<Rigidbody2D>();
        public Bounds bounds => new Bounds(Shape.min, Shape.max);

        /// <summary>A circle (centre, radius) or an axis-aligned box (min, max).</summary>
        internal struct Area
        {
            public bool circle;
            public Vector2 centre, min, max;
            public float radius;
            public static Area Circle(Vector2 c, float r) => new Area { circle = true, centre = c, radius = r, min = c - new Vector2(r, r), max = c + new Vector2(r, r) };
            public static Area Box(Vector2 a, Vector2 b) => new Area { centre = (a + b) / 2, min = a, max = b };
        }

        internal virtual Area Shape => default;

        /// <summary>True when this collider overlaps the area; a tilemap also gives the filled cell it overlaps nearest the area's centre.</summary>
        internal virtual bool Overlaps(Area a, out Vector3Int cell)
        {
            cell = default;
            return Hit(Shape, a);
        }

        internal static bool Hit(Area a, Area b)
        {
            if (a.circle && b.circle) return (a.centre - b.centre).magnitude < a.radius + b.radius;
            if (a.circle || b.circle)
            {
                var c = a.circle ? a : b;
                var box = a.circle ? b : a;
                var nearest = new Vector2(Math.Clamp(c.centre.x, box.min.x, box.max.x), Math.Clamp(c.centre.y, box.min.y, box.max.y));
                return (nearest - c.centre).magnitude < c.radius;
            }
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        /// <summary>
        /// The radius is used unscaled and centred on the transform, whereas Unity multiplies it by
        /// the larger of the object's x and y scale and adds the collider offset.
        /// </summary>
        internal override Area Shape => Area.Circle(transform.position, radius);
    }

    /// <summary>A unit box per filled cell of the Tilemap on its object.</summary>
    public class TilemapCollider2D : Collider2D
    {
        Tilemap map => GetComponent<Tilemap>();

        /// <summary>
        /// Here cell (x, y) always spans x to x+1 and y to y+1 in world space, whatever the tilemap
        /// object's position, whereas Unity places cells through the Grid and the transform.
        /// </summary>
        internal override Area Shape
        {
            get
            {
                var cells = map.tiles.Keys.ToList();
                if (cells.Count == 0) return default;
                return Area.Box(new Vector2(cells.Min(c => c.x), cells.Min(c => c.y)), new Vector2(cells.Max(c => c.x) + 1, cells.Max(c => c.y) + 1));
            }
        }

        internal override bool Overlaps(Area a, out Vector3Int cell)
        {
            cell = default;
            float best = float.MaxValue;
            for (int x = (int)Math.Floor(a.min.x); x <= (int)Math.Floor(a.max.x); x++)
                for (int y = (int)Math.Floor(a.min.y); y <= (int)Math.Floor(a.max.y); y++)
                {
                    var c = new Vector3Int(x, y, 0);
                    float d = (new Vector2(x + 0.5f, y + 0.5f) - a.centre).magnitude;
                    if (d < best && map.tiles.ContainsKey(c) && Hit(Area.Box(new Vector2(x, y), new Vector2(x + 1, y + 1)), a))
                    {
                        best = d;
                        cell = c;
                    }
                }
            return best < float.MaxValue;
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point, normal;
    }

    public class Collision2D
    {
        /// <summary>The other side's Rigidbody2D object if it has one, else its collider's object.</summary>
        public GameObject gameObject;
        public ContactPoint2D[] contacts;
    }

    public static class Physics2D
    {
        static HashSet<(int, int)> touching = new HashSet<(int, int)>();

        static Collider2D[] Colliders() => Host.Find<Collider2D>().ToArray();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            Overlap(Collider2D.Area.Circle(point, radius)).FirstOrDefault(c => (layerMask & (1 << c.gameObject.layer)) != 0);

        /// <summary>
        /// Without a mask this hits every layer, whereas Unity's overload uses
        /// DefaultRaycastLayers, which leaves out the Ignore Raycast layer.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) => Overlap(Collider2D.Area.Circle(point, radius)).ToArray();

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB) => Overlap(Collider2D.Area.Box(
            new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y)),
            new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y)))).ToArray();

        static IEnumerable<Collider2D> Overlap(Collider2D.Area a) => Colliders().Where(c => c.Overlaps(a, out _));

        /// <summary>Moves every body by its velocity, then sends the enter messages of pairs that overlap now and did not at the last step.</summary>
        internal static void Step()
        {
            foreach (var body in Host.Find<Rigidbody2D>().ToArray())
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);

            var all = Colliders();
            var now = new HashSet<(int, int)>();
            var entered = new List<(Collider2D, Collider2D, Vector3Int)>();
            for (int i = 0; i < all.Length; i++)
            {
                var a = all[i];
                var ra = a.body;
                if (ra == null) continue;
                for (int j = 0; j < all.Length; j++)
                {
                    var b = all[j];
                    var rb = b.body;
                    if (j == i || (rb != null && j < i) || ra == rb) continue;
                    Vector3Int cell = default;
                    bool hit = b is TilemapCollider2D ? b.Overlaps(a.Shape, out cell) : a.Overlaps(b.Shape, out cell);
                    if (!hit) continue;
                    var key = (Math.Min(a.id, b.id), Math.Max(a.id, b.id));
                    now.Add(key);
                    if (!touching.Contains(key)) entered.Add((a, b, cell));
                }
            }
            touching = now;
            foreach (var (a, b, cell) in entered)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Host.SendAll(a.gameObject, "OnTriggerEnter2D", b);
                    Host.SendAll(b.gameObject, "OnTriggerEnter2D", a);
                    continue;
                }
                var contact = Contact(a, b, cell);
                Host.SendAll(a.gameObject, "OnCollisionEnter2D", Collision(b, contact, -1));
                Host.SendAll(b.gameObject, "OnCollisionEnter2D", Collision(a, contact, 1));
            }
        }

        static Collision2D Collision(Collider2D other, ContactPoint2D contact, int sign) => new Collision2D
        {
            gameObject = other.body != null ? other.body.gameObject : other.gameObject,
            contacts = new[] { new ContactPoint2D { point = contact.point, normal = contact.normal * sign } }
        };

        /// <summary>The contact on b's side; for a tilemap, on the edge of the cell hit nearest the other centre, normal pointing into the cell.</summary>
        static ContactPoint2D Contact(Collider2D a, Collider2D b, Vector3Int cell)
        {
            var centre = a.Shape.centre;
            var box = b is TilemapCollider2D ? Collider2D.Area.Box(new Vector2(cell.x, cell.y), new Vector2(cell.x + 1, cell.y + 1)) : b.Shape;
            var d = centre - box.centre;
            var half = (box.max - box.min) / 2;
            var point = new Vector2(Math.Clamp(centre.x, box.min.x, box.max.x), Math.Clamp(centre.y, box.min.y, box.max.y));
            Vector2 normal;
            if (Math.Abs(d.x) / half.x > Math.Abs(d.y) / half.y)
            {
                normal = new Vector2(-Math.Sign(d.x), 0);
                point.x = box.centre.x - normal.x * half.x;
            }
            else
            {
                normal = new Vector2(0, d.y == 0 ? 1 : -Math.Sign(d.y));
                point.y = box.centre.y - normal.y * half.y;
            }
            return new ContactPoint2D { point = point, normal = normal };
        }
    }
}

namespace UnityEngine.Tilemaps
{
    public class TileBase : ScriptableObject { }
    public class Tile : TileBase { }

    public class Tilemap : Component
    {
        internal readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();
        /// <summary>
        /// This is fixed at one unit, whereas Unity takes the cell size from the parent Grid.
        /// </summary>
        public Vector3 cellSize => new Vector3(1, 1, 0);

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null) tiles.Remove(position);
            else tiles[position] = tile;
        }

        public TileBase GetTile(Vector3Int position) => tiles.TryGetValue(position, out var t) ? t : null;
        /// <summary>
        /// This floors the coordinates directly, ignoring the tilemap's transform and cell size,
        /// whereas Unity's Grid conversion takes both into account.
        /// </summary>
        public Vector3Int WorldToCell(Vector3 position) => new Vector3Int((int)Math.Floor(position.x), (int)Math.Floor(position.y), 0);
    }
}
