// Stand-in for UnityEngine.GUIText and Gizmos (Unity engine): legacy text and editor-only drawing, nothing drawn.
using System;

namespace UnityEngine {
    [Obsolete("GUIText has been removed. Use UI.Text instead.")]
    public sealed class GUIText : Behaviour {
        public string text = "";
    }

    public static class Gizmos {
        public static Color color { get; set; }

        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
