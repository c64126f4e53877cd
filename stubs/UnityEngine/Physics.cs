// Plain stand-in for the Unity engine: 2-D bodies, colliders, triggers and overlap queries.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        internal Vector2 current;
        /// <summary>A velocity that is not a number is refused, as Unity's physics refuses it.</summary>
        public Vector2 velocity { get => current; set { if (float.IsFinite(value.x) && float.IsFinite(value.y)) current = value; } }
        public float gravityScale = 1;
        internal Vector2? moveTo;
        public void MovePosition(Vector2 position) => moveTo = position;
    }

    public class Collision2D
    {
        public Collider2D collider;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t; t = t.parent)
                    if (t.TryGetComponent(out Rigidbody2D body)) return body;
                return null;
            }
        }
        internal Vector2 center => (Vector2)transform.position + offset;
        /// <summary>Half the width and height of the box around the collider.</summary>
        internal abstract Vector2 half { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 half => size / 2;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 half => new Vector2(radius, radius);
    }

    public static class Physics2D
    {
        const float Gravity = -9.81f, Skin = 1e-4f;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static Dictionary<Rigidbody2D, HashSet<Collider2D>> contacts = new Dictionary<Rigidbody2D, HashSet<Collider2D>>();

        internal static void Reset() { touching.Clear(); contacts.Clear(); }

        static List<Collider2D> Colliders() => Engine.All<Collider2D>().Where(c => c.enabled).ToList();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            OverlapCircleAll(point, radius).FirstOrDefault(c => (layerMask & (1 << c.gameObject.layer)) != 0);

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) =>
            Colliders().Where(c => Overlap(c, point, new Vector2(radius, radius), true)).ToArray();

        /// <summary>Whether a collider overlaps a box, or with round set a circle, around center; tile cells count one by one.</summary>
        static bool Overlap(Collider2D c, Vector2 center, Vector2 half, bool round = false)
        {
            if (c is TilemapCollider2D)
                return Cells(c, center, half).Any(cell => Shapes(cell.Item1, cell.Item2, false, center, half, round));
            return Shapes(c.center, c.half, c is CircleCollider2D, center, half, round);
        }

        static bool Shapes(Vector2 a, Vector2 ha, bool roundA, Vector2 b, Vector2 hb, bool roundB)
        {
            if (roundA && roundB) return Vector2.Distance(a, b) < ha.x + hb.x - Skin;
            if (roundA || roundB)
            {
                var (circle, r, box, h) = roundA ? (a, ha.x, b, hb) : (b, hb.x, a, ha);
                var nearest = new Vector2(Mathf.Clamp(circle.x, box.x - h.x, box.x + h.x), Mathf.Clamp(circle.y, box.y - h.y, box.y + h.y));
                return Vector2.Distance(circle, nearest) < r - Skin;
            }
            return MathF.Abs(a.x - b.x) < ha.x + hb.x - Skin && MathF.Abs(a.y - b.y) < ha.y + hb.y - Skin;
        }

        static bool Overlap(Collider2D a, Collider2D b) =>
            a is TilemapCollider2D ? Overlap(a, b.center, b.half, b is CircleCollider2D) : Overlap(b, a.center, a.half, a is CircleCollider2D);

        /// <summary>One physics step: gravity and velocity move the bodies, solids stop them, then trigger messages go out.</summary>
        internal static void Simulate(float dt)
        {
            var colliders = Colliders();
            var bodies = colliders.Select(c => c.attachedRigidbody).ToList();
            // Colliders on a rigidbody are left out of the solids, so two moving bodies pass
            // through each other here, unlike Unity, where the non-trigger colliders of two
            // dynamic bodies collide.
            var solids = colliders.Where((c, i) => !c.isTrigger && !bodies[i]).ToList();
            foreach (var body in Engine.All<Rigidbody2D>())
            {
                body.current.y += Gravity * body.gravityScale * dt;
                var shape = body.GetComponent<Collider2D>();
                if (body.moveTo is Vector2 target) { body.transform.position = target; body.moveTo = null; continue; }
                if (!shape || !shape.enabled || shape.isTrigger) { body.transform.position += (Vector3)(body.velocity * dt); continue; }
                var hit = new HashSet<Collider2D>();
                Sweep(body, shape, solids, hit, body.velocity.x * dt, true);
                Sweep(body, shape, solids, hit, body.velocity.y * dt, false);
                var before = contacts.GetValueOrDefault(body) ?? new HashSet<Collider2D>();
                contacts[body] = hit;
                // Only the moving body's object gets OnCollisionEnter2D, and no stay or exit
                // message is ever sent, unlike Unity, which sends OnCollisionEnter2D,
                // OnCollisionStay2D and OnCollisionExit2D to both objects.
                foreach (var c in hit.Where(c => !before.Contains(c)))
                    Engine.Send(body.gameObject, "OnCollisionEnter2D", new Collision2D { collider = c });
            }

            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    if ((!ra && !rb) || (ra && ra == rb) || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    var message = touching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    Engine.Send(a.gameObject, message, b);
                    Engine.Send(b.gameObject, message, a);
                }
            foreach (var (a, b) in touching.Where(p => !now.Contains(p)))
            {
                if (a.gameObject) Engine.Send(a.gameObject, "OnTriggerExit2D", b);
                if (b.gameObject) Engine.Send(b.gameObject, "OnTriggerExit2D", a);
            }
            touching = now;
        }

        /// <summary>Moves a body along one axis; a solid it would newly overlap stops it at its edge and zeroes that part of the velocity.</summary>
        static void Sweep(Rigidbody2D body, Collider2D shape, List<Collider2D> solids, HashSet<Collider2D> hit, float delta, bool alongX)
        {
            if (delta == 0) return;
            Vector2 from = shape.center, h = shape.half, move = alongX ? new Vector2(delta, 0) : new Vector2(0, delta);
            var to = from + move;
            var reach = h + new Vector2(MathF.Abs(move.x), MathF.Abs(move.y));
            foreach (var solid in solids)
            {
                var boxes = solid is TilemapCollider2D ? Cells(solid, from + move / 2, reach) : new[] { (solid.center, solid.half) };
                foreach (var (c, ch) in boxes)
                {
                    if (Shapes(c, ch, false, from, h, false) || !Shapes(c, ch, false, to, h, false)) continue;
                    if (alongX) to.x = delta > 0 ? MathF.Min(to.x, c.x - ch.x - h.x) : MathF.Max(to.x, c.x + ch.x + h.x);
                    else to.y = delta > 0 ? MathF.Min(to.y, c.y - ch.y - h.y) : MathF.Max(to.y, c.y + ch.y + h.y);
                    hit.Add(solid);
                    if (alongX) body.current.x = 0; else body.current.y = 0;
                }
            }
            body.transform.position += (Vector3)(to - from);
        }

        static IEnumerable<(Vector2, Vector2)> Cells(Collider2D tiles, Vector2 center, Vector2 half)
        {
            var map = tiles.GetComponent<Tilemap>();
            var o = tiles.transform.position;
            for (int x = Mathf.FloorToInt(center.x - half.x - o.x); x <= Mathf.FloorToInt(center.x + half.x - o.x); x++)
                for (int y = Mathf.FloorToInt(center.y - half.y - o.y); y <= Mathf.FloorToInt(center.y + half.y - o.y); y++)
                    if (map.HasTile(new Vector3Int(x, y, 0))) yield return (new Vector2(o.x + x + 0.5f, o.y + y + 0.5f), new Vector2(0.5f, 0.5f));
        }
    }
}
