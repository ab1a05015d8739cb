// Stands in for Unity's UnityEngine.Physics2D, RaycastHit2D and Collision2D. Queries (Raycast,
// RaycastAll, OverlapPoint, OverlapCircle(All), OverlapBox(All)) are answered from the live, enabled
// colliders on active objects whose layer is in the mask, in world space. Every fixed step it moves
// Rigidbody2Ds by their velocity, then finds overlapping collider pairs (at least one with a simulated
// Rigidbody2D; two non-trigger colliders only when one body is Dynamic; layers set to ignore each other
// are skipped) and sends OnTriggerEnter2D/Stay2D/Exit2D(Collider2D) or OnCollisionEnter2D/Stay2D/Exit2D
// (Collision2D) to the scripts on both colliders' objects (and their rigidbodies' objects), disabled
// scripts included, as Unity does. There is no collision response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// This stub has no centroid member, unlike Unity's RaycastHit2D.
    /// </summary>
    public struct RaycastHit2D
    {
        Vector2 m_Point;
        Vector2 m_Normal;
        float m_Distance;
        float m_Fraction;
        Collider2D m_Collider;

        internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance, float fraction)
        {
            m_Collider = collider;
            m_Point = point;
            m_Normal = normal;
            m_Distance = distance;
            m_Fraction = fraction;
        }

        public Vector2 point { get { return m_Point; } set { m_Point = value; } }
        public Vector2 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public float fraction { get { return m_Fraction; } set { m_Fraction = value; } }
        public Collider2D collider { get { return m_Collider; } }
        public Rigidbody2D rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
        /// <summary>
        /// This stub always gives the collider's own Transform, unlike Unity, which gives the
        /// Transform of the attached Rigidbody2D when the collider has one and falls back to the
        /// collider's Transform only when it has none.
        /// </summary>
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
    }

    /// <summary>
    /// This stub carries only the two colliders, unlike Unity's Collision2D, which also reports
    /// contact points, contactCount and relativeVelocity.
    /// </summary>
    public class Collision2D
    {
        internal Collider2D m_Collider;
        internal Collider2D m_OtherCollider;

        public Collider2D collider { get { return m_Collider; } }
        public Collider2D otherCollider { get { return m_OtherCollider; } }
        public Rigidbody2D rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
        public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }

    public class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesStartInColliders { get; set; } = true;

        static readonly List<Collider2D> s_Colliders = new List<Collider2D>();
        static readonly List<Rigidbody2D> s_Bodies = new List<Rigidbody2D>();
        static readonly int[] s_IgnoreMatrix = new int[32];
        static Dictionary<long, Contact> s_Contacts = new Dictionary<long, Contact>();

        class Contact
        {
            public Collider2D A;
            public Collider2D B;
            public bool Trigger;
        }

        internal static void Register(Collider2D collider) { s_Colliders.Add(collider); }
        internal static void Register(Rigidbody2D body) { s_Bodies.Add(body); }

        internal static void ResetState()
        {
            s_Colliders.Clear();
            s_Bodies.Clear();
            s_Contacts.Clear();
            Array.Clear(s_IgnoreMatrix, 0, s_IgnoreMatrix.Length);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (ignore)
            {
                s_IgnoreMatrix[layer1] |= 1 << layer2;
                s_IgnoreMatrix[layer2] |= 1 << layer1;
            }
            else
            {
                s_IgnoreMatrix[layer1] &= ~(1 << layer2);
                s_IgnoreMatrix[layer2] &= ~(1 << layer1);
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return (s_IgnoreMatrix[layer1] & (1 << layer2)) != 0; }

        // ---- queries ----

        static IEnumerable<Collider2D> Candidates(int layerMask, float minDepth, float maxDepth)
        {
            s_Colliders.RemoveAll(c => c.m_Destroyed);
            foreach (Collider2D c in s_Colliders.ToArray())
            {
                if (!c.IsActiveInPhysics) continue;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && !queriesHitTriggers) continue;
                float z = c.transform.position.z;
                if (z < minDepth || z > maxDepth) continue;
                yield return c;
            }
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) { return Raycast(origin, direction, distance, layerMask, float.NegativeInfinity, float.PositiveInfinity); }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask, minDepth, maxDepth);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) { return RaycastAll(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) { return RaycastAll(origin, direction, distance, DefaultRaycastLayers); }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) { return RaycastAll(origin, direction, distance, layerMask, float.NegativeInfinity, float.PositiveInfinity); }

        // All colliders the ray enters within the distance, nearest first.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            Vector2 dir = direction.normalized;
            if (dir == Vector2.zero) return hits.ToArray();
            float maxDistance = float.IsInfinity(distance) ? 1E+6f : Math.Max(0f, distance);
            foreach (Collider2D c in Candidates(layerMask, minDepth, maxDepth))
            {
                Shape2D shape = c.GetWorldShape();
                Vector2 normal;
                float t = shape.Raycast(origin, dir, maxDistance, out normal);
                if (t < 0f) continue;
                if (t == 0f && !queriesStartInColliders) continue;
                hits.Add(new RaycastHit2D(c, origin + dir * t, normal, t, maxDistance > 0f ? t / maxDistance : 0f));
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static Collider2D OverlapPoint(Vector2 point) { return OverlapPoint(point, DefaultRaycastLayers); }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            Collider2D[] all = OverlapPointAll(point, layerMask);
            return all.Length > 0 ? all[0] : null;
        }

        public static Collider2D[] OverlapPointAll(Vector2 point) { return OverlapPointAll(point, DefaultRaycastLayers); }
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask)
        {
            List<Collider2D> result = new List<Collider2D>();
            foreach (Collider2D c in Candidates(layerMask, float.NegativeInfinity, float.PositiveInfinity))
            {
                if (c.GetWorldShape().Contains(point)) result.Add(c);
            }
            return result.ToArray();
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius) { return OverlapCircle(point, radius, DefaultRaycastLayers); }
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            Collider2D[] all = OverlapCircleAll(point, radius, layerMask);
            return all.Length > 0 ? all[0] : null;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) { return OverlapCircleAll(point, radius, DefaultRaycastLayers); }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Overlapping(Shape2D.Circle(point, radius), layerMask);
        }

        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle) { return OverlapBox(point, size, angle, DefaultRaycastLayers); }
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            Collider2D[] all = OverlapBoxAll(point, size, angle, layerMask);
            return all.Length > 0 ? all[0] : null;
        }

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle) { return OverlapBoxAll(point, size, angle, DefaultRaycastLayers); }
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            Quaternion q = Quaternion.Euler(0f, 0f, angle);
            Vector2 h = size * 0.5f;
            Shape2D box = Shape2D.Polygon(new Vector2[]
            {
                point + (Vector2)(q * new Vector3(-h.x, -h.y, 0f)),
                point + (Vector2)(q * new Vector3(h.x, -h.y, 0f)),
                point + (Vector2)(q * new Vector3(h.x, h.y, 0f)),
                point + (Vector2)(q * new Vector3(-h.x, h.y, 0f)),
            });
            return Overlapping(box, layerMask);
        }

        static Collider2D[] Overlapping(Shape2D shape, int layerMask)
        {
            List<Collider2D> result = new List<Collider2D>();
            foreach (Collider2D c in Candidates(layerMask, float.NegativeInfinity, float.PositiveInfinity))
            {
                if (shape.Overlaps(c.GetWorldShape())) result.Add(c);
            }
            return result.ToArray();
        }

        // ---- simulation ----

        internal static void RunFixedStep(float deltaTime)
        {
            s_Bodies.RemoveAll(b => b.m_Destroyed);
            foreach (Rigidbody2D body in s_Bodies.ToArray())
            {
                if (body.IsActiveInPhysics) body.Move(deltaTime);
            }
            UpdateContacts();
        }

        static long PairKey(Collider2D a, Collider2D b)
        {
            int ia = a.GetInstanceID(), ib = b.GetInstanceID();
            if (ia > ib)
            {
                int t = ia;
                ia = ib;
                ib = t;
            }
            return ((long)ia << 32) | (uint)ib;
        }

        static void UpdateContacts()
        {
            s_Colliders.RemoveAll(c => c.m_Destroyed);
            List<KeyValuePair<Collider2D, Shape2D>> entries = new List<KeyValuePair<Collider2D, Shape2D>>();
            foreach (Collider2D c in s_Colliders)
            {
                if (!c.IsActiveInPhysics) continue;
                Rigidbody2D body = c.attachedRigidbody;
                if (body != null && !body.simulated) continue;
                entries.Add(new KeyValuePair<Collider2D, Shape2D>(c, c.GetWorldShape()));
            }
            entries.Sort((a, b) => a.Value.Min.x.CompareTo(b.Value.Min.x));
            List<Collider2D> active = new List<Collider2D>();
            List<Shape2D> shapes = new List<Shape2D>();
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            foreach (KeyValuePair<Collider2D, Shape2D> e in entries)
            {
                active.Add(e.Key);
                shapes.Add(e.Value);
                bodies.Add(e.Key.attachedRigidbody);
            }

            Dictionary<long, Contact> current = new Dictionary<long, Contact>();
            for (int i = 0; i < active.Count; i++)
            {
                for (int j = i + 1; j < active.Count; j++)
                {
                    if (shapes[j].Min.x > shapes[i].Max.x) break;
                    Rigidbody2D ba = bodies[i], bb = bodies[j];
                    if (ba == null && bb == null) continue;
                    if (ba != null && ba == bb) continue;
                    Collider2D a = active[i], b = active[j];
                    if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !IsDynamic(ba) && !IsDynamic(bb)) continue;
                    if (!shapes[i].Overlaps(shapes[j])) continue;
                    current[PairKey(a, b)] = new Contact { A = a, B = b, Trigger = trigger };
                }
            }

            Dictionary<long, Contact> previous = s_Contacts;
            s_Contacts = current;
            foreach (KeyValuePair<long, Contact> pair in current)
            {
                Contact old;
                bool stay = previous.TryGetValue(pair.Key, out old) && old.Trigger == pair.Value.Trigger;
                Send(pair.Value, stay ? "Stay2D" : "Enter2D");
            }
            foreach (KeyValuePair<long, Contact> pair in previous)
            {
                Contact now;
                if (current.TryGetValue(pair.Key, out now) && now.Trigger == pair.Value.Trigger) continue;
                Send(pair.Value, "Exit2D");
            }
        }

        static bool IsDynamic(Rigidbody2D body) { return body != null && body.bodyType == RigidbodyType2D.Dynamic; }

        static void Send(Contact contact, string suffix)
        {
            SendTo(contact.A, contact.B, contact.Trigger, suffix);
            SendTo(contact.B, contact.A, contact.Trigger, suffix);
        }

        // Sends the message to the scripts of the collider's object and of its rigidbody's object.
        static void SendTo(Collider2D self, Collider2D other, bool trigger, string suffix)
        {
            if (self.m_Destroyed || self.gameObject == null || !self.gameObject.IsLiveActive) return;
            object arg;
            if (trigger) arg = other;
            else arg = new Collision2D { m_Collider = other, m_OtherCollider = self };
            string message = (trigger ? "OnTrigger" : "OnCollision") + suffix;
            List<GameObject> targets = new List<GameObject> { self.gameObject };
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (GameObject go in targets)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Awoken) EngineLoop.SendMessage(mb, message, arg);
                }
            }
        }
    }
}
