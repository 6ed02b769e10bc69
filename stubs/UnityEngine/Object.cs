// Stand-in for UnityEngine.Object (Unity engine): identity, fake null, Destroy/Instantiate/Find entry points.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Object {
        static int nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] readonly int instanceId = ++nextId;
        [NonSerialized] string m_name = "";

        public string name {
            get {
                Component c = this as Component;
                return c != null && c.m_gameObject != null ? c.m_gameObject.name : m_name;
            }
            set {
                Component c = this as Component;
                if (c != null && c.m_gameObject != null) {
                    c.m_gameObject.name = value;
                } else {
                    m_name = value;
                }
            }
        }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static bool operator ==(Object a, Object b) {
            if (ReferenceEquals(a, b)) {
                return true;
            }
            bool la = Alive(a), lb = Alive(b);
            if (!la || !lb) {
                return !la && !lb;
            }
            return false;
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return Alive(o); }

        public override bool Equals(object other) {
            Object o = other as Object;
            if (other != null && ReferenceEquals(o, null)) {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode() { return instanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t) {
            if (!ReferenceEquals(obj, null)) {
                EngineLoop.ScheduleDestroy(obj, t);
            }
        }

        public static T Instantiate<T>(T original) where T : Object {
            return (T)Cloner.Instantiate(original, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            return (T)Cloner.Instantiate(original, true, position, rotation);
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type) {
            foreach (Object o in EngineLoop.FindActive(type)) {
                return o;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object {
            List<T> list = new List<T>();
            foreach (Object o in EngineLoop.FindActive(typeof(T))) {
                list.Add((T)o);
            }
            return list.ToArray();
        }

        public static void DontDestroyOnLoad(Object target) {
            // A Component target is ignored here, because only a GameObject passes this cast.
            // Unity instead keeps the GameObject the component sits on.
            GameObject go = target as GameObject;
            if (go == null) {
                return;
            }
            if (go.transform.parent != null) {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.dontDestroyOnLoad = true;
        }
    }
}
