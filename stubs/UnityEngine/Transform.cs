// Stand-in for UnityEngine.Transform (Unity engine): hierarchy and pose, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Transform : Component, IEnumerable {
        internal Vector3 m_localPosition;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Quaternion localRotation {
            get { return m_localRotation; }
            set { m_localRotation = value; }
        }

        public Vector3 localScale {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 localEulerAngles {
            get { return m_localRotation.eulerAngles; }
            set { m_localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        /// <summary>
        /// Get-only here; Unity also lets scripts set eulerAngles.
        /// </summary>
        public Vector3 eulerAngles {
            get { return rotation.eulerAngles; }
        }

        public Vector3 lossyScale {
            get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Transform parent {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return children.Count; } }

        /// <summary>
        /// An out-of-range index throws the List's ArgumentOutOfRangeException, where Unity throws
        /// a UnityException saying the child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }

        public bool IsChildOf(Transform parent) {
            for (Transform t = this; t != null; t = t.m_parent) {
                if (ReferenceEquals(t, parent)) {
                    return true;
                }
            }
            return false;
        }

        public Transform Find(string name) {
            Transform t = this;
            foreach (string part in name.Split('/')) {
                Transform found = null;
                foreach (Transform c in t.children) {
                    if (c.m_gameObject.name == part) {
                        found = c;
                        break;
                    }
                }
                if (found == null) {
                    return null;
                }
                t = found;
            }
            return t;
        }

        [Obsolete("FindChild has been deprecated. Use Transform.Find instead")]
        public Transform FindChild(string name) { return Find(name); }

        public void SetParent(Transform parent, bool worldPositionStays) {
            if (ReferenceEquals(parent, m_parent)) {
                return;
            }
            if (parent != null && parent.IsChildOf(this)) {
                Debug.LogError("Cannot make a Transform a child of itself or its descendants.");
                return;
            }
            GameObject go = m_gameObject;
            bool before = go.activeInHierarchy;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            if (m_parent != null) {
                Lifecycle.RemoveRef(m_parent.children, this);
            }
            m_parent = parent;
            if (parent != null) {
                parent.children.Add(this);
            }
            if (worldPositionStays) {
                position = pos;
                rotation = rot;
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (before != go.activeInHierarchy) {
                Lifecycle.ActiveChanged(go, !before);
            }
        }

        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        public Vector3 TransformPoint(Vector3 p) {
            Vector3 v = m_localRotation * Vector3.Scale(m_localScale, p) + m_localPosition;
            return m_parent == null ? v : m_parent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p) {
            Vector3 v = m_parent == null ? p : m_parent.InverseTransformPoint(p);
            v = Quaternion.Inverse(m_localRotation) * (v - m_localPosition);
            return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
        }

        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
    }
}
