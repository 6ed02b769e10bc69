// Stand-in for UnityEngine.RectTransform (Unity engine): UI rectangle layout kept consistent with the local pose.

namespace UnityEngine {
    public sealed class RectTransform : Transform {
        internal Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_pivot = new Vector2(0.5f, 0.5f);
        internal Vector2 m_sizeDelta = new Vector2(100, 100);

        Rect ParentRect() {
            RectTransform p = m_parent as RectTransform;
            return p != null ? p.rect : new Rect(0, 0, 0, 0);
        }

        Vector2 AnchorReference() {
            Rect pr = ParentRect();
            Vector2 amin = pr.position + Vector2.Scale(pr.size, m_anchorMin);
            Vector2 amax = pr.position + Vector2.Scale(pr.size, m_anchorMax);
            return amin + Vector2.Scale(amax - amin, m_pivot);
        }

        public Rect rect {
            get {
                Vector2 size = m_sizeDelta + Vector2.Scale(ParentRect().size, m_anchorMax - m_anchorMin);
                return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 anchoredPosition {
            get { return (Vector2)m_localPosition - AnchorReference(); }
            set {
                Vector2 p = AnchorReference() + value;
                m_localPosition = new Vector3(p.x, p.y, m_localPosition.z);
            }
        }

        public Vector2 sizeDelta {
            get { return m_sizeDelta; }
            set { m_sizeDelta = value; }
        }

        public Vector2 anchorMin {
            set {
                Vector2 ap = anchoredPosition;
                m_anchorMin = value;
                anchoredPosition = ap;
            }
        }

        public Vector2 anchorMax {
            set {
                Vector2 ap = anchoredPosition;
                m_anchorMax = value;
                anchoredPosition = ap;
            }
        }

        public Vector2 pivot {
            get { return m_pivot; }
        }
    }
}
