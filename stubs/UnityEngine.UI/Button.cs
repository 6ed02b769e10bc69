// Stand-in for UnityEngine.UI.Button (Unity UI): a clickable control with its onClick event.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI {
    public class Button : Selectable {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent {
        }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick {
            get { return m_OnClick; }
        }
    }
}
