// Stand-in for Unity's 2D physics (UnityEngine), own code: circle bodies moving among static edge,
// box and circle colliders, with collision and trigger messages.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        /// <summary>
        /// Nothing in this stub's physics adds gravity or drag to this velocity; it changes only by
        /// bounces, unlike a default dynamic Rigidbody2D in Unity, which falls under
        /// Physics2D.gravity.
        /// </summary>
        Vector2 m_Velocity;
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        /// <summary>
        /// Only the collider's own object is searched, unlike Unity, which also gives a Rigidbody2D
        /// on a parent object.
        /// </summary>
        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class EdgeCollider2D : Collider2D
    {
        internal Vector2[] m_Points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        // As in Unity, the property hands out and takes copies.
        public Vector2[] points { get { return (Vector2[])m_Points.Clone(); } set { m_Points = (Vector2[])value.Clone(); } }
        public int pointCount => m_Points.Length;
    }

    // What one object is told about the other one of a contact.
    public class Collision2D
    {
        public Collider2D collider { get; }
        public Collider2D otherCollider { get; }
        public GameObject gameObject { get; }
        public Transform transform { get; }
        public Rigidbody2D rigidbody { get; }

        internal Collision2D(Collider2D other, Collider2D self)
        {
            collider = other;
            otherCollider = self;
            gameObject = other.gameObject;
            transform = other.transform;
            rigidbody = other.GetComponent<Rigidbody2D>();
        }
    }

    internal static class Physics2DWorld
    {
        // A static collider's world shape: 0 polyline, 1 box (lo..hi), 2 circle (centre lo, radius r).
        sealed class Shape
        {
            public Collider2D col;
            public int kind;
            public Vector2 lo, hi;
            public float r;
            public Vector2[] pts;
            public float x0, y0, x1, y1;
        }

        sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) a, (Collider2D, Collider2D) b) =>
                ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2);
            public int GetHashCode((Collider2D, Collider2D) p) =>
                RuntimeHelpers.GetHashCode(p.Item1) * 397 ^ RuntimeHelpers.GetHashCode(p.Item2);
        }

        const float Skin = 1e-4f;
        static readonly PairComparer cmp = new PairComparer();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>(cmp);
        static HashSet<(Collider2D, Collider2D)> triggers = new HashSet<(Collider2D, Collider2D)>(cmp);
        static readonly List<Shape> shapes = new List<Shape>(), near = new List<Shape>();

        internal static void Clear() { contacts.Clear(); triggers.Clear(); }

        internal static void Step(float dt)
        {
            var bodies = new List<(Rigidbody2D, CircleCollider2D)>();
            shapes.Clear();
            foreach (var go in Engine.SceneObjects())
            {
                if (go == null || !go.activeInHierarchy) continue;
                var rb = go.GetComponent<Rigidbody2D>();
                if (rb != null)
                {
                    // Only the first enabled circle collider of a body moves and collides; a body
                    // with no circle collider is neither moved nor used as an obstacle, unlike
                    // Unity, which simulates every collider shape on a body.
                    foreach (var c in go.GetComponents<CircleCollider2D>())
                        if (c.enabled) { bodies.Add((rb, c)); break; }
                }
                else
                    foreach (var c in go.GetComponents<Collider2D>())
                        if (c.enabled) shapes.Add(MakeShape(c));
            }

            var newContacts = new HashSet<(Collider2D, Collider2D)>(cmp);
            var newTriggers = new HashSet<(Collider2D, Collider2D)>(cmp);
            var contactList = new List<(Collider2D, Collider2D)>();
            var triggerList = new List<(Collider2D, Collider2D)>();
            // Each body meets only colliders without a Rigidbody2D, so two bodies never collide or
            // trigger each other, unlike Unity.
            foreach (var (rb, circle) in bodies)
                Move(rb, circle, dt, newContacts, contactList, newTriggers, triggerList);

            var oldContacts = contacts;
            var oldTriggers = triggers;
            contacts = newContacts;
            triggers = newTriggers;
            // Only Enter and Stay are sent for solid contacts; a contact that ends gets no
            // OnCollisionExit2D, unlike Unity.
            foreach (var p in contactList)
                Send(p, oldContacts.Contains(p) ? "OnCollisionStay2D" : "OnCollisionEnter2D", true);
            // OnTriggerStay2D is never sent for an ongoing overlap, unlike Unity, which sends it
            // while two trigger colliders keep overlapping.
            foreach (var p in triggerList)
                if (!oldTriggers.Contains(p)) Send(p, "OnTriggerEnter2D", false);
            foreach (var p in oldTriggers)
                if (!newTriggers.Contains(p) && Live(p.Item1) && Live(p.Item2)) Send(p, "OnTriggerExit2D", false);
        }

        static float MaxScale(Transform t)
        {
            var s = t.lossyScale;
            return Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }

        static Shape MakeShape(Collider2D c)
        {
            // Shapes take the transform's position and scale but not its rotation, unlike Unity,
            // which also rotates collider geometry.
            var t = c.transform;
            Vector2 pos = t.position;
            var sh = new Shape { col = c };
            if (c is EdgeCollider2D edge)
            {
                var s = t.lossyScale;
                var src = edge.m_Points ?? new Vector2[0];
                sh.pts = new Vector2[src.Length];
                sh.x0 = sh.y0 = float.MaxValue;
                sh.x1 = sh.y1 = float.MinValue;
                for (int i = 0; i < src.Length; i++)
                {
                    var p = sh.pts[i] = pos + new Vector2(src[i].x * s.x, src[i].y * s.y);
                    sh.x0 = Math.Min(sh.x0, p.x); sh.x1 = Math.Max(sh.x1, p.x);
                    sh.y0 = Math.Min(sh.y0, p.y); sh.y1 = Math.Max(sh.y1, p.y);
                }
                return sh;
            }
            if (c is BoxCollider2D box)
            {
                var s = t.lossyScale;
                var half = new Vector2(Math.Abs(box.size.x * s.x), Math.Abs(box.size.y * s.y)) / 2;
                sh.kind = 1; sh.lo = pos - half; sh.hi = pos + half;
                sh.x0 = sh.lo.x; sh.y0 = sh.lo.y; sh.x1 = sh.hi.x; sh.y1 = sh.hi.y;
            }
            else
            {
                sh.kind = 2; sh.lo = pos;
                float r = sh.r = c is CircleCollider2D cc ? cc.radius * MaxScale(t) : 0;
                sh.x0 = pos.x - r; sh.y0 = pos.y - r; sh.x1 = pos.x + r; sh.y1 = pos.y + r;
            }
            return sh;
        }

        static void Move(Rigidbody2D rb, CircleCollider2D circle, float dt,
            HashSet<(Collider2D, Collider2D)> cset, List<(Collider2D, Collider2D)> clist,
            HashSet<(Collider2D, Collider2D)> tset, List<(Collider2D, Collider2D)> tlist)
        {
            var tr = rb.transform;
            Vector3 start = tr.position;
            Vector2 p = start, v = rb.velocity;
            float R = circle.radius * MaxScale(tr);
            float dist = v.magnitude * dt;
            int n = R > 0 && dist > 0 ? (int)Math.Min(10000, Math.Ceiling(dist / (R * 0.5f))) : 1;
            float h = dt / Math.Max(n, 1);
            // Only shapes near the straight path can be met (a bounce stays inside the path's box).
            float m0 = 2 * R + Skin + dist;
            near.Clear();
            foreach (var sh in shapes)
                if (p.x + m0 >= sh.x0 && p.x - m0 <= sh.x1 && p.y + m0 >= sh.y0 && p.y - m0 <= sh.y1) near.Add(sh);
            for (int i = 0; i < n; i++)
            {
                p += v * h;
                foreach (var sh in near)
                {
                    if (p.x + R + Skin < sh.x0 || p.x - R - Skin > sh.x1 || p.y + R + Skin < sh.y0 || p.y - R - Skin > sh.y1)
                        continue;
                    bool solid = !circle.isTrigger && !sh.col.isTrigger, hit = false;
                    if (sh.kind == 0)
                    {
                        for (int j = 0; j + 1 < sh.pts.Length; j++)
                            hit |= Segment(sh.pts[j], sh.pts[j + 1], ref p, ref v, R, solid);
                    }
                    else if (sh.kind == 1)
                    {
                        var q = new Vector2(Mathf.Clamp(p.x, sh.lo.x, sh.hi.x), Mathf.Clamp(p.y, sh.lo.y, sh.hi.y));
                        var d = p - q;
                        float dm = d.magnitude;
                        if (dm > 0) hit = Resolve(q, d / dm, dm, ref p, ref v, R, solid);
                        else
                        {
                            // Centre inside: leave by the nearest side.
                            float l = p.x - sh.lo.x, r = sh.hi.x - p.x, b = p.y - sh.lo.y, t = sh.hi.y - p.y;
                            float m = Math.Min(Math.Min(l, r), Math.Min(b, t));
                            var nrm = m == l ? Vector2.left : m == r ? Vector2.right : m == b ? Vector2.down : Vector2.up;
                            hit = Resolve(p + nrm * m, nrm, -m, ref p, ref v, R, solid);
                        }
                    }
                    else
                    {
                        var d = p - sh.lo;
                        float dm = d.magnitude;
                        var nrm = dm > 1e-6f ? d / dm : v.sqrMagnitude > 1e-8f ? -v.normalized : Vector2.up;
                        hit = Resolve(sh.lo + nrm * sh.r, nrm, dm - sh.r, ref p, ref v, R, solid);
                    }
                    if (!hit) continue;
                    var key = ((Collider2D)circle, sh.col);
                    if (solid) { if (cset.Add(key)) clist.Add(key); }
                    else if (tset.Add(key)) tlist.Add(key);
                }
            }
            rb.velocity = v;
            if (p.x != start.x || p.y != start.y) tr.position = new Vector3(p.x, p.y, start.z);
        }

        static bool Segment(Vector2 a, Vector2 b, ref Vector2 p, ref Vector2 v, float R, bool solid)
        {
            var ab = b - a;
            float len2 = ab.sqrMagnitude;
            float t = len2 > 0 ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / len2) : 0;
            var q = a + ab * t;
            var d = p - q;
            float dist = d.magnitude;
            var nrm = d / dist;
            if (dist <= 1e-6f)
            {
                // Centre on the line: back to the side it came from.
                nrm = len2 > 0 ? new Vector2(-ab.y, ab.x).normalized : Vector2.up;
                if (Vector2.Dot(nrm, v) > 0) nrm = -nrm;
            }
            return Resolve(q, nrm, dist, ref p, ref v, R, solid);
        }

        // q: nearest surface point, nrm: the way out, dist: signed distance of the centre from q.
        // Pushes out and reflects when solid; true when touching.
        static bool Resolve(Vector2 q, Vector2 nrm, float dist, ref Vector2 p, ref Vector2 v, float R, bool solid)
        {
            if (dist >= R + Skin) return false;
            if (solid && dist < R)
            {
                p = q + nrm * R;
                float vn = Vector2.Dot(v, nrm);
                // The normal part of the velocity is fully reflected, a perfectly elastic bounce,
                // unlike Unity's default physics material, whose bounciness is zero.
                if (vn < 0) v -= nrm * (2 * vn);
            }
            return true;
        }

        static bool Live(Collider2D c) => Active(c) && c.enabled;

        static bool Active(Collider2D c) => c != null && c.gameObject != null && c.gameObject.activeInHierarchy;

        static void Send((Collider2D, Collider2D) pair, string method, bool collision)
        {
            var (a, b) = pair;
            Deliver(a, method, collision ? new Collision2D(b, a) : (object)b);
            Deliver(b, method, collision ? new Collision2D(a, b) : (object)a);
        }

        static void Deliver(Collider2D self, string method, object arg)
        {
            if (Active(self)) Engine.SendMessageTo(self.gameObject, method, arg);
        }
    }
}
