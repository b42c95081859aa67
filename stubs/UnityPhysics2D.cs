// Stand-in for Unity's 2D physics (UnityEngine): colliders, bodies and the queries the scripts make.
// It has no dynamics: nothing moves by itself; the host moves bodies and sends the contacts.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Component
    {
        public bool isTrigger;
        internal virtual bool Touches(Vector2 a, Vector2 b, float radius) => false;

        /// <summary>Distance from p to the segment a-b.</summary>
        internal static float Gap(Vector2 p, Vector2 a, Vector2 b)
        {
            var ab = b - a;
            var len = ab.x * ab.x + ab.y * ab.y;
            var t = len == 0 ? 0 : Math.Clamp(((p.x - a.x) * ab.x + (p.y - a.y) * ab.y) / len, 0, 1);
            return (p - (a + ab * t)).magnitude;
        }
    }

    /// <summary>An axis-aligned box of its transform's scale around its position.</summary>
    public class BoxCollider2D : Collider2D
    {
        internal override bool Touches(Vector2 a, Vector2 b, float radius)
        {
            Vector2 c = transform.position;
            float hx = Math.Abs(transform.localScale.x) / 2 + radius, hy = Math.Abs(transform.localScale.y) / 2 + radius;
            float t0 = 0, t1 = 1;
            return Clip(a.x - c.x, b.x - a.x, hx, ref t0, ref t1) && Clip(a.y - c.y, b.y - a.y, hy, ref t0, ref t1);
        }

        static bool Clip(float start, float delta, float half, ref float t0, ref float t1)
        {
            if (delta == 0) return Math.Abs(start) <= half;
            float ta = (-half - start) / delta, tb = (half - start) / delta;
            t0 = Math.Max(t0, Math.Min(ta, tb));
            t1 = Math.Min(t1, Math.Max(ta, tb));
            return t0 <= t1;
        }
    }

    /// <summary>A circle of radius 0.5 times scale.x.</summary>
    public class CircleCollider2D : Collider2D
    {
        internal override bool Touches(Vector2 a, Vector2 b, float radius) =>
            Gap(transform.position, a, b) <= Math.Abs(transform.localScale.x) / 2 + radius;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;
        public bool isKinematic;
        public void AddForce(Vector2 force) => velocity += force / mass * Engine.FixedStep;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public Collision2D(GameObject other) { gameObject = other; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    /// <summary>Answers from the 2D colliders of the active scene.</summary>
    public static class Physics2D
    {
        static Collider2D[] Hits(Vector2 a, Vector2 b, float radius) =>
            Object.FindObjectsOfType<Collider2D>().Where(c => c.Touches(a, b, radius)).ToArray();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) =>
            new RaycastHit2D { collider = Hits(origin, origin + direction * 1000, 0).FirstOrDefault() };
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end) =>
            Hits(start, end, 0).Select(c => new RaycastHit2D { collider = c }).ToArray();
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) => Hits(point, point, radius);
    }
}
