// Stand-in for UnityEngine.Animator (Unity engine): parameters by name or hash, no clips and no states; a trigger
// runs the animation events the scene builder registered for it (function name and time), as its clip would.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public struct AnimatorStateInfo {
        /// <summary>
        /// Always false in this stub, whatever the name; Unity's IsName is true when the name
        /// matches the current state.
        /// </summary>
        public bool IsName(string name) { return false; }
    }

    public sealed class Animator : Behaviour {
        [NonSerialized] readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        [NonSerialized] readonly Dictionary<int, List<KeyValuePair<string, float>>> events = new Dictionary<int, List<KeyValuePair<string, float>>>();

        public float speed = 1f;

        public static int StringToHash(string name) {
            uint h = 2166136261;
            foreach (char c in name) {
                h = (h ^ c) * 16777619;
            }
            return (int)h;
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) {
            parameters[id] = true;
            List<KeyValuePair<string, float>> clip;
            if (!events.TryGetValue(id, out clip)) {
                return;
            }
            foreach (KeyValuePair<string, float> e in clip) {
                foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>()) {
                    if (Lifecycle.FindMethod(mb.GetType(), e.Key, 0) != null) {
                        Invocations.Add(mb, e.Key, e.Value);
                    }
                }
            }
        }

        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { parameters[id] = false; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { parameters[id] = value; }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { parameters[id] = value; }

        public void AddEvent(string trigger, string function, float time) {
            int id = StringToHash(trigger);
            if (!events.ContainsKey(id)) {
                events[id] = new List<KeyValuePair<string, float>>();
            }
            events[id].Add(new KeyValuePair<string, float>(function, time));
        }

        /// <summary>
        /// Gives an empty state for any layer, unlike Unity, which reports that layer's current
        /// state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
    }
}
