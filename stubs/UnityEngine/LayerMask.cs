// Stand-in for UnityEngine.LayerMask (Unity engine): the project's layer table.
using System;

namespace UnityEngine {
    /// <summary>
    /// Unlisted names, and empty or null ones, give -1.
    /// </summary>
    public struct LayerMask {
        static readonly string[] names = {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Cars", "Helmets", "FloatingVehicle", "Football", "Level"
        };

        public static int NameToLayer(string layerName) {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
        }
    }
}
