// Stand-in for UnityEngine.UI.Shadow (Unity UI): a text/graphic effect's colour and offset, nothing drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public class Shadow : UIBehaviour {
        public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
    }
}
