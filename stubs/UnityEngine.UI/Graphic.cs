// Stand-in for UnityEngine.UI.Graphic (Unity UI): colour and rect of a UI element, nothing drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public abstract class Graphic : UIBehaviour {
        Color m_Color = Color.white;

        public virtual Color color {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }
}
