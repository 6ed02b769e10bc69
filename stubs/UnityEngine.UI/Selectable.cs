// Stand-in for UnityEngine.UI.Selectable and SpriteState (Unity UI): interactable state of a control.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    [Serializable]
    public struct SpriteState {
        public Sprite pressedSprite { get; set; }
    }

    public class Selectable : UIBehaviour {
        bool m_Interactable = true;

        public bool interactable {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public SpriteState spriteState { get; set; }

        public virtual bool IsInteractable() { return m_Interactable; }
    }
}
