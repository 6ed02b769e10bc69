// Stand-in for UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager (Unity Standard Assets): virtual axes by name.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput {
    public static class CrossPlatformInputManager {
        static readonly Dictionary<string, VirtualAxis> axes = new Dictionary<string, VirtualAxis>();

        public class VirtualAxis {
            float m_Value;

            public VirtualAxis(string name) { this.name = name; }

            public string name { get; private set; }
            public float GetValue { get { return m_Value; } }

            public void Update(float value) { m_Value = value; }

            public void Remove() { UnRegisterVirtualAxis(name); }
        }

        public static void RegisterVirtualAxis(VirtualAxis axis) {
            if (axes.ContainsKey(axis.name)) {
                UnityEngine.Debug.LogError("There is already a virtual axis named " + axis.name + " registered.");
                return;
            }
            axes[axis.name] = axis;
        }

        public static void UnRegisterVirtualAxis(string name) { axes.Remove(name); }

        public static bool AxisExists(string name) { return axes.ContainsKey(name); }

        public static float GetAxis(string name) { return GetAxisRaw(name); }

        public static float GetAxisRaw(string name) {
            VirtualAxis a;
            // Unregistered names give 0 here; in standalone mode the Standard Assets manager reads
            // Unity's Input axis instead.
            return axes.TryGetValue(name, out a) ? a.GetValue : 0f;
        }
    }
}
