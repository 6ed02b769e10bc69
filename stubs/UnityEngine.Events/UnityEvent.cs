// Stand-in for UnityEngine.Events.UnityEvent (Unity engine): a list of zero-argument listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke() {
            foreach (UnityAction a in listeners.ToArray()) {
                try {
                    a();
                } catch (Exception e) {
                    Debug.LogException(e);
                }
            }
        }
    }
}
