// Stand-in for UnityEngine.Collider2D and its Box/Circle/Polygon kinds (Unity engine): shapes for overlap queries.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Collider2D : Behaviour {
        static readonly Dictionary<Type, PhysicsMaterial2D> defaults = new Dictionary<Type, PhysicsMaterial2D>();

        public float density = 1f;
        public bool isTrigger;
        PhysicsMaterial2D m_sharedMaterial;

        public PhysicsMaterial2D sharedMaterial {
            get {
                // An unset material reads as a material shared by every collider of the same type,
                // created on first read, whereas Unity's sharedMaterial stays null until one is
                // assigned.
                if (m_sharedMaterial == null && !defaults.TryGetValue(GetType(), out m_sharedMaterial)) {
                    m_sharedMaterial = new PhysicsMaterial2D(GetType().Name + " Material");
                    defaults[GetType()] = m_sharedMaterial;
                }
                return m_sharedMaterial;
            }
            set { m_sharedMaterial = value; }
        }

        internal virtual Rect WorldBounds() { return Box(Vector2.zero, Vector2.zero); }

        internal Rect Box(Vector2 center, Vector2 size) {
            Vector3 c = transform.TransformPoint(center);
            Vector3 s = transform.lossyScale;
            float w = Math.Abs(size.x * s.x), h = Math.Abs(size.y * s.y);
            return new Rect(c.x - w / 2, c.y - h / 2, w, h);
        }
    }

    public sealed class BoxCollider2D : Collider2D {
        public Vector2 size = new Vector2(1, 1);

        internal override Rect WorldBounds() { return Box(Vector2.zero, size); }
    }

    public sealed class CircleCollider2D : Collider2D {
        public float radius = 0.5f;

        /// <summary>
        /// A circle is handled as its bounding square, and Box ignores rotation, while Unity's
        /// physics tests the collider's exact rotated shape.
        /// </summary>
        internal override Rect WorldBounds() { return Box(Vector2.zero, new Vector2(radius * 2, radius * 2)); }
    }

    public sealed class PolygonCollider2D : Collider2D {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        internal override Rect WorldBounds() {
            if (points.Length == 0) {
                return base.WorldBounds();
            }
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            foreach (Vector2 p in points) {
                Vector3 w = transform.TransformPoint(p);
                minX = Math.Min(minX, w.x);
                minY = Math.Min(minY, w.y);
                maxX = Math.Max(maxX, w.x);
                maxY = Math.Max(maxY, w.y);
            }
            return new Rect(minX, minY, maxX - minX, maxY - minY);
        }
    }

    public class Collision2D {
        public GameObject gameObject { get; internal set; }
    }
}
