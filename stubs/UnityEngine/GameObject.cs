// Stand-in for UnityEngine.GameObject (Unity engine): component container, activation, lookup by name/tag.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal Transform m_transform;
        internal bool m_active = true;
        internal bool dontDestroyOnLoad;
        internal bool isAsset;
        string m_tag = "Untagged";
        int m_layer;

        public GameObject(string name) : this(name, new Type[0]) {
        }

        public GameObject(string name, params Type[] components) {
            this.name = name;
            // Only a RectTransform in the list changes anything here; the other listed types are
            // not added, whereas Unity's constructor adds every component type passed to it.
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            AttachTransform(rect ? new RectTransform() : new Transform());
            EngineLoop.Register(this);
        }

        internal GameObject(string name, bool rect) {
            this.name = name;
            AttachTransform(rect ? new RectTransform() : new Transform());
            EngineLoop.Register(this);
        }

        void AttachTransform(Transform t) {
            t.m_gameObject = this;
            m_transform = t;
            components.Add(t);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_active; } }

        public bool activeInHierarchy {
            get {
                for (Transform t = m_transform; t != null; t = t.m_parent) {
                    if (!t.m_gameObject.m_active || t.m_gameObject.isAsset) {
                        return false;
                    }
                }
                return true;
            }
        }

        public string tag {
            get { return m_tag; }
            // Any string is accepted as a tag here; Unity throws when the tag is not defined in
            // its tag manager.
            set { m_tag = value; }
        }

        public int layer {
            get { return m_layer; }
            // Any int is stored here; Unity rejects values outside 0 to 31 with an error.
            set { m_layer = value; }
        }

        public bool CompareTag(string tag) { return m_tag == tag; }

        public void SetActive(bool value) {
            if (m_active == value || destroyed) {
                return;
            }
            bool before = activeInHierarchy;
            m_active = value;
            if (before != activeInHierarchy) {
                Lifecycle.ActiveChanged(this, !before);
            }
        }

        public T GetComponent<T>() {
            foreach (Component c in components) {
                if (c is T) {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type) {
            foreach (Component c in components) {
                if (type.IsInstanceOfType(c)) {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() {
            List<T> list = new List<T>();
            foreach (Component c in components) {
                if (c is T) {
                    list.Add((T)(object)c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive) {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) {
            List<T> list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list) {
            foreach (Component c in go.components) {
                if (c is T) {
                    list.Add((T)(object)c);
                }
            }
            foreach (Transform child in go.m_transform.children) {
                if (includeInactive || child.m_gameObject.m_active) {
                    Collect(child.m_gameObject, includeInactive, list);
                }
            }
        }

        /// <summary>
        /// Inactive parents are searched too, so components on inactive objects can be returned;
        /// Unity's parameterless GetComponentInParent returns only components on active
        /// GameObjects.
        /// </summary>
        public T GetComponentInParent<T>() {
            for (Transform t = m_transform; t != null; t = t.m_parent) {
                T c = t.m_gameObject.GetComponent<T>();
                if (c != null) {
                    return c;
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type) { return Lifecycle.AddComponent(this, type); }

        public static GameObject Find(string name) {
            string[] path = name.Split('/');
            bool rooted = name.StartsWith("/");
            foreach (GameObject go in EngineLoop.LiveObjects()) {
                if (go.activeInHierarchy && MatchesPath(go, path, rooted)) {
                    return go;
                }
            }
            return null;
        }

        static bool MatchesPath(GameObject go, string[] path, bool rooted) {
            Transform t = go.m_transform;
            int i = path.Length - 1;
            for (; i >= 0 && path[i].Length > 0; i--) {
                if (t == null || t.m_gameObject.name != path[i]) {
                    return false;
                }
                t = t.m_parent;
            }
            return !rooted || t == null;
        }

        public static GameObject FindGameObjectWithTag(string tag) {
            foreach (GameObject go in EngineLoop.LiveObjects()) {
                if (go.m_tag == tag && go.activeInHierarchy) {
                    return go;
                }
            }
            return null;
        }
    }
}
