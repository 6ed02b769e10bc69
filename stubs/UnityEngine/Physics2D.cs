// Stand-in for UnityEngine.Physics2D (Unity engine): overlap queries over live colliders; contacts come from the host.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public static class Physics2D {
        /// <summary>
        /// Read-only here; Unity lets scripts set gravity.
        /// </summary>
        public static Vector2 gravity { get; } = new Vector2(0, -9.81f);

        /// <summary>
        /// Each collider is tested by its axis-aligned world bounds, not by its real shape as in
        /// Unity.
        /// </summary>
        static Collider2D[] Colliders(int layerMask, Func<Rect, bool> test) {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Object o in EngineLoop.FindActive(typeof(Collider2D))) {
                Collider2D c = (Collider2D)o;
                if (c.m_enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && test(c.WorldBounds())) {
                    list.Add(c);
                }
            }
            return list.ToArray();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) {
            return Colliders(layerMask, r => {
                float dx = point.x - Mathf.Clamp(point.x, r.xMin, r.xMax);
                float dy = point.y - Mathf.Clamp(point.y, r.yMin, r.yMax);
                return dx * dx + dy * dy <= radius * radius;
            });
        }

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask) {
            float minX = Math.Min(pointA.x, pointB.x), maxX = Math.Max(pointA.x, pointB.x);
            float minY = Math.Min(pointA.y, pointB.y), maxY = Math.Max(pointA.y, pointB.y);
            return Colliders(layerMask, r => r.xMin <= maxX && r.xMax >= minX && r.yMin <= maxY && r.yMax >= minY);
        }

        static Collider2D ColliderOf(GameObject go) {
            Collider2D c = go.GetComponent<Collider2D>();
            return c != null ? c : go.GetComponentInChildren<Collider2D>();
        }

        public static void DeliverTriggerEnter(GameObject target, GameObject other) {
            Deliver(target, "OnTriggerEnter2D", ColliderOf(other));
        }

        public static void DeliverCollisionEnter(GameObject target, GameObject other) {
            Deliver(target, "OnCollisionEnter2D", Contact(target, other));
        }

        static Collision2D Contact(GameObject target, GameObject other) {
            // Only the other GameObject is filled in; contacts, collider and velocity stay at
            // defaults, unlike the ones Unity reports.
            return new Collision2D {
                gameObject = other
            };
        }

        static void Deliver(GameObject target, string message, object arg) {
            if (!target.activeInHierarchy) {
                return;
            }
            foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>()) {
                if (!mb.destroyed && mb.awakened) {
                    Lifecycle.Send(mb, message, arg);
                }
            }
        }
    }
}
