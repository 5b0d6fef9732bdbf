// Stand-in for Unity (not the engine): plain 2D physics on axis-aligned boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public bool simulated = true;
        public LayerMask excludeLayers;
        /// <summary>
        /// mass is never read by this stub, so it does not change how bodies push each other; in
        /// Unity it weighs the collision response.
        /// </summary>
        public float mass = 1f;
        public float gravityScale = 1f;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal virtual Vector2 Size => new Vector2(1, 1);

        /// <summary>The body it moves with: its own or a parent's.</summary>
        internal Rigidbody2D Body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D b = t.gameObject.GetComponent<Rigidbody2D>();
                    if (b != null) { return b; }
                }
                return null;
            }
        }
        internal Vector2 Min => Center - Extents;
        internal Vector2 Max => Center + Extents;
        /// <summary>
        /// Bounds come only from position, offset and lossyScale, so rotation is ignored and every
        /// collider acts as an axis-aligned box, whereas Unity colliders turn with their transform.
        /// </summary>
        internal Vector2 Center { get { Vector3 s = transform.lossyScale; return (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y); } }
        internal Vector2 Extents { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(Size.x * s.x) / 2, Math.Abs(Size.y * s.y) / 2); } }

        public Vector2 ClosestPoint(Vector2 position) =>
            new Vector2(Mathf.Clamp(position.x, Min.x, Max.x), Mathf.Clamp(position.y, Min.y, Max.y));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Size => size;
    }

    public struct ContactPoint2D { public Vector2 point; }
    public struct RaycastHit2D { public Collider2D collider; public float distance; }

    public class Collision2D
    {
        internal Collider2D other;
        internal Vector2 point;
        public GameObject gameObject => other.gameObject;
        public Transform transform => other.transform;
        public Rigidbody2D rigidbody => other.Body;
        /// <summary>
        /// The index is ignored and the single stored point, the middle of the overlap when contact
        /// began, is returned; Unity returns the contact at that index.
        /// </summary>
        public ContactPoint2D GetContact(int index) => new ContactPoint2D { point = point };
    }

    public static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        internal static HashSet<(Collider2D, Collider2D)> triggers = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() => World.objects.Where(o => o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled && !c.destroyed && (c.Body == null || c.Body.simulated)).ToList();

        static bool Overlap(Collider2D a, Collider2D b) =>
            a.Min.x < b.Max.x && b.Min.x < a.Max.x && a.Min.y < b.Max.y && b.Min.y < a.Max.y;

        static bool Excluded(Collider2D a, Collider2D b) =>
            a.Body != null && (a.Body.excludeLayers & (1 << b.gameObject.layer)) != 0
            || b.Body != null && (b.Body.excludeLayers & (1 << a.gameObject.layer)) != 0;

        /// <summary>Pairs that count: one on a simulated body, not the same body, not excluded, overlapping.</summary>
        static List<(Collider2D, Collider2D)> Pairs(List<Collider2D> all, bool trigger)
        {
            var pairs = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if ((a.isTrigger || b.isTrigger) != trigger || a.Body == null && b.Body == null || a.Body == b.Body) { continue; }
                    if (!Excluded(a, b) && Overlap(a, b)) { pairs.Add((a, b)); }
                }
            }
            return pairs;
        }

        static void Send(Collider2D to, string message, object arg)
        {
            if (to.destroyed) { return; }
            var targets = to.gameObject.components.OfType<MonoBehaviour>().ToList();
            Rigidbody2D body = to.Body;
            if (body != null && body.gameObject != to.gameObject) { targets.AddRange(body.gameObject.components.OfType<MonoBehaviour>()); }
            foreach (MonoBehaviour m in targets) { if (!m.destroyed) { m.Send(message, arg); } }
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody2D b in World.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody2D>()).ToList())
            {
                if (!b.simulated) { continue; }
                b.linearVelocity.y += -9.81f * b.gravityScale * dt;
                b.transform.position += (Vector3)(b.linearVelocity * dt);
            }
            List<Collider2D> all = Colliders();
            var solid = Pairs(all, false);
            // Only OnCollisionEnter2D is sent; this stub never sends OnCollisionStay2D or
            // OnCollisionExit2D, which Unity does.
            foreach (var (a, b) in solid.Where(p => !contacts.Contains(p)).ToList())
            {
                Vector2 point = new Vector2((Math.Max(a.Min.x, b.Min.x) + Math.Min(a.Max.x, b.Max.x)) / 2,
                                            (Math.Max(a.Min.y, b.Min.y) + Math.Min(a.Max.y, b.Max.y)) / 2);
                Send(a, "OnCollisionEnter2D", new Collision2D { other = b, point = point });
                Send(b, "OnCollisionEnter2D", new Collision2D { other = a, point = point });
            }
            contacts = new HashSet<(Collider2D, Collider2D)>(solid);
            foreach (var (a, b) in solid)
            {
                if (a.Body != null && a.Body.simulated) { PushOut(a, b); }
                else if (b.Body != null && b.Body.simulated) { PushOut(b, a); }
            }
            var now = Pairs(Colliders(), true);
            foreach (var (a, b) in now.Where(p => !triggers.Contains(p)).ToList())
            {
                Send(a, "OnTriggerEnter2D", b);
                Send(b, "OnTriggerEnter2D", a);
            }
            foreach (var (a, b) in triggers.Where(p => !now.Contains(p)).ToList())
            {
                Send(a, "OnTriggerExit2D", b);
                Send(b, "OnTriggerExit2D", a);
            }
            triggers = new HashSet<(Collider2D, Collider2D)>(now);
        }

        /// <summary>Moves a's body out of b along the shallower axis; it loses its velocity into b.</summary>
        static void PushOut(Collider2D a, Collider2D b)
        {
            if (!Overlap(a, b)) { return; }
            Rigidbody2D body = a.Body;
            float dx = a.Center.x < b.Center.x ? b.Min.x - a.Max.x : b.Max.x - a.Min.x;
            float dy = a.Center.y < b.Center.y ? b.Min.y - a.Max.y : b.Max.y - a.Min.y;
            if (Math.Abs(dy) <= Math.Abs(dx))
            {
                body.transform.position += new Vector3(0, dy, 0);
                if (body.linearVelocity.y * dy < 0) { body.linearVelocity.y = 0; }
            }
            else
            {
                body.transform.position += new Vector3(dx, 0, 0);
                if (body.linearVelocity.x * dx < 0) { body.linearVelocity.x = 0; }
            }
        }

        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask) =>
            BoxCast(origin, size, angle, direction, distance, layerMask, float.NegativeInfinity, float.PositiveInfinity);

        /// <summary>Sweeps a box and returns the nearest solid collider in the mask and depth range.</summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
        {
            RaycastHit2D best = new RaycastHit2D { distance = float.MaxValue };
            foreach (Collider2D c in Colliders())
            {
                float z = c.transform.position.z;
                if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0 || z < minDepth || z > maxDepth) { continue; }
                Vector2 min = c.Min - size * 0.5f, max = c.Max + size * 0.5f;
                float tMin = 0, tMax = distance;
                bool hit = Slab(origin.x, direction.x, min.x, max.x, ref tMin, ref tMax) && Slab(origin.y, direction.y, min.y, max.y, ref tMin, ref tMax);
                if (hit && tMin < best.distance) { best = new RaycastHit2D { collider = c, distance = tMin }; }
            }
            return best.collider == null ? new RaycastHit2D() : best;
        }
        static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax)
        {
            if (Math.Abs(d) < 1e-9f) { return o > min && o < max; }
            float t1 = (min - o) / d, t2 = (max - o) / d;
            tMin = Math.Max(tMin, Math.Min(t1, t2));
            tMax = Math.Min(tMax, Math.Max(t1, t2));
            return tMin <= tMax;
        }
    }
}
