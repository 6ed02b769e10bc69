// Stand-in for UnityEngine.Behaviour (Unity engine): a component that can be enabled and disabled.
namespace UnityEngine {
    /// <summary>
    /// Changing enabled sends OnEnable or OnDisable at once to a MonoBehaviour active in the
    /// hierarchy.
    /// </summary>
    public class Behaviour : Component {
        internal bool m_enabled = true;

        public bool enabled {
            get { return m_enabled; }
            set {
                if (m_enabled == value) {
                    return;
                }
                m_enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && !destroyed && m_gameObject != null && m_gameObject.activeInHierarchy) {
                    if (value) {
                        Lifecycle.Enable(mb);
                    } else {
                        Lifecycle.Disable(mb);
                    }
                }
            }
        }

        public bool isActiveAndEnabled { get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; } }
    }
}
