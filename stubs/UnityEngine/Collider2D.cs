// Stands in for Unity's 2D colliders: Collider2D (isTrigger, offset, world bounds, attached rigidbody),
// BoxCollider2D (size) and CircleCollider2D (radius). Their world shape follows the Transform (position,
// rotation, scale through the parents); Physics2D answers queries and sends contact messages from them.
using System;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] Vector2 m_Offset;

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        public Bounds bounds
        {
            get
            {
                Shape2D shape = GetWorldShape();
                Vector2 min = shape.Min, max = shape.Max;
                Bounds b = new Bounds();
                b.SetMinMax(new Vector3(min.x, min.y, transform.position.z), new Vector3(max.x, max.y, transform.position.z));
                return b;
            }
        }

        // Takes part in physics: enabled on an active live object.
        internal bool IsActiveInPhysics { get { return isActiveAndEnabled; } }

        internal virtual Shape2D GetWorldShape() { return Shape2D.Circle(transform.TransformPoint(m_Offset), 0f); }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;
        [SerializeField] float m_EdgeRadius;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
        public float edgeRadius { get { return m_EdgeRadius; } set { m_EdgeRadius = value; } }

        internal override Shape2D GetWorldShape()
        {
            // The edge radius is added to each half extent, so the stub's box keeps square corners
            // and grows by that radius on every side, unlike Unity, which rounds the box's corners
            // with it.
            Vector2 half = m_Size * 0.5f + new Vector2(m_EdgeRadius, m_EdgeRadius);
            Vector2 o = offset;
            Transform t = transform;
            return Shape2D.Polygon(new Vector2[]
            {
                t.TransformPoint(new Vector3(o.x - half.x, o.y - half.y, 0f)),
                t.TransformPoint(new Vector3(o.x + half.x, o.y - half.y, 0f)),
                t.TransformPoint(new Vector3(o.x + half.x, o.y + half.y, 0f)),
                t.TransformPoint(new Vector3(o.x - half.x, o.y + half.y, 0f)),
            });
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;

        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal override Shape2D GetWorldShape()
        {
            Vector3 scale = transform.lossyScale;
            float s = Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
            return Shape2D.Circle(transform.TransformPoint(offset), m_Radius * s);
        }
    }

    // A world-space shape: a circle, or a convex polygon (either winding).
    internal sealed class Shape2D
    {
        public bool IsCircle;
        public Vector2 Center;
        public float Radius;
        public Vector2[] Vertices;
        public Vector2 Min;
        public Vector2 Max;

        public static Shape2D Circle(Vector2 center, float radius)
        {
            return new Shape2D
            {
                IsCircle = true,
                Center = center,
                Radius = radius,
                Min = center - new Vector2(radius, radius),
                Max = center + new Vector2(radius, radius)
            };
        }

        public static Shape2D Polygon(Vector2[] vertices)
        {
            Shape2D s = new Shape2D { Vertices = vertices, Min = vertices[0], Max = vertices[0] };
            Vector2 sum = Vector2.zero;
            foreach (Vector2 v in vertices)
            {
                s.Min = Vector2.Min(s.Min, v);
                s.Max = Vector2.Max(s.Max, v);
                sum += v;
            }
            s.Center = sum / vertices.Length;
            return s;
        }

        public bool BoundsOverlap(Shape2D other)
        {
            return Min.x <= other.Max.x && Max.x >= other.Min.x && Min.y <= other.Max.y && Max.y >= other.Min.y;
        }

        public bool Contains(Vector2 p)
        {
            if (IsCircle) return (p - Center).sqrMagnitude <= Radius * Radius;
            float sign = 0f;
            for (int i = 0; i < Vertices.Length; i++)
            {
                Vector2 a = Vertices[i];
                Vector2 b = Vertices[(i + 1) % Vertices.Length];
                float cross = (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x);
                if (Math.Abs(cross) < 1E-9f) continue;
                if (sign == 0f) sign = Math.Sign(cross);
                else if (Math.Sign(cross) != sign) return false;
            }
            return true;
        }

        public bool Overlaps(Shape2D other)
        {
            if (!BoundsOverlap(other)) return false;
            if (IsCircle && other.IsCircle)
            {
                float r = Radius + other.Radius;
                return (Center - other.Center).sqrMagnitude < r * r;
            }
            if (IsCircle) return other.OverlapsCircle(Center, Radius);
            if (other.IsCircle) return OverlapsCircle(other.Center, other.Radius);
            return !HasSeparatingAxis(this, other) && !HasSeparatingAxis(other, this);
        }

        bool OverlapsCircle(Vector2 center, float radius)
        {
            if (Contains(center)) return true;
            for (int i = 0; i < Vertices.Length; i++)
            {
                Vector2 closest = ClosestOnSegment(Vertices[i], Vertices[(i + 1) % Vertices.Length], center);
                if ((closest - center).sqrMagnitude < radius * radius) return true;
            }
            return false;
        }

        static Vector2 ClosestOnSegment(Vector2 a, Vector2 b, Vector2 p)
        {
            Vector2 ab = b - a;
            float len = ab.sqrMagnitude;
            if (len < 1E-12f) return a;
            float t = Mathf.Clamp01(Vector2.Dot(p - a, ab) / len);
            return a + ab * t;
        }

        static bool HasSeparatingAxis(Shape2D a, Shape2D b)
        {
            for (int i = 0; i < a.Vertices.Length; i++)
            {
                Vector2 edge = a.Vertices[(i + 1) % a.Vertices.Length] - a.Vertices[i];
                Vector2 axis = new Vector2(-edge.y, edge.x);
                if (axis.sqrMagnitude < 1E-12f) continue;
                float minA, maxA, minB, maxB;
                Project(a, axis, out minA, out maxA);
                Project(b, axis, out minB, out maxB);
                if (maxA <= minB || maxB <= minA) return true;
            }
            return false;
        }

        static void Project(Shape2D s, Vector2 axis, out float min, out float max)
        {
            min = float.MaxValue;
            max = float.MinValue;
            foreach (Vector2 v in s.Vertices)
            {
                float d = Vector2.Dot(v, axis);
                if (d < min) min = d;
                if (d > max) max = d;
            }
        }

        // Distance along the (unit) direction at which a ray from origin enters the shape; 0 when the
        // origin is inside; -1 when it misses.
        public float Raycast(Vector2 origin, Vector2 direction, float maxDistance, out Vector2 normal)
        {
            normal = -direction;
            if (Contains(origin)) return 0f;
            if (IsCircle)
            {
                Vector2 m = origin - Center;
                float b = Vector2.Dot(m, direction);
                float c = m.sqrMagnitude - Radius * Radius;
                float disc = b * b - c;
                if (disc < 0f) return -1f;
                float t = -b - (float)Math.Sqrt(disc);
                if (t < 0f || t > maxDistance) return -1f;
                normal = ((origin + direction * t) - Center).normalized;
                return t;
            }
            float best = -1f;
            for (int i = 0; i < Vertices.Length; i++)
            {
                Vector2 a = Vertices[i];
                Vector2 e = Vertices[(i + 1) % Vertices.Length] - a;
                float denom = direction.x * e.y - direction.y * e.x;
                if (Math.Abs(denom) < 1E-12f) continue;
                Vector2 ao = a - origin;
                float t = (ao.x * e.y - ao.y * e.x) / denom;
                float u = (ao.x * direction.y - ao.y * direction.x) / denom;
                if (t < 0f || t > maxDistance || u < 0f || u > 1f) continue;
                if (best < 0f || t < best)
                {
                    best = t;
                    Vector2 n = new Vector2(e.y, -e.x).normalized;
                    normal = Vector2.Dot(n, direction) > 0f ? -n : n;
                }
            }
            return best;
        }
    }
}
