// Stand-in for UnityEngine.Input (Unity engine): touch and mouse state that the host/tests simulate.
using System.Collections.Generic;

namespace UnityEngine {
    public enum TouchPhase {
        Began = 0,
        Moved = 1,
        Ended = 3,
        Canceled = 4
    }

    public enum KeyCode {
        Escape = 27,
        RightArrow = 275,
        LeftArrow = 276
    }

    public struct Touch {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input {
        static Touch[] current = new Touch[0];
        static Touch[] pending;
        static bool held, pendingDown, pendingUp, down, up;
        static HashSet<string> buttons = new HashSet<string>();
        static HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }

        /// <summary>
        /// Only button 0 is tracked, so 1 and 2 always give false; Unity reports the right and
        /// middle buttons as well.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        /// <summary>
        /// An unknown name gives false here; Unity throws ArgumentException for a button not set up
        /// in its Input Manager.
        /// </summary>
        public static bool GetButtonDown(string buttonName) { return buttons.Contains(buttonName); }

        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

        public static void SetMouse(Vector3 position, bool buttonHeld) {
            mousePosition = position;
            if (buttonHeld && !held) {
                pendingDown = true;
            } else if (!buttonHeld && held) {
                pendingUp = true;
            }
            held = buttonHeld;
        }

        public static void SetTouches(params Touch[] touches) { pending = touches; }

        // Host/test-facing: a key or a virtual button pressed for the next frame.
        public static void PressKey(KeyCode key) { keys.Add(key); }

        public static void PressButton(string buttonName) { buttons.Add(buttonName); }

        internal static void BeginFrame() {
            down = pendingDown;
            up = pendingUp;
            pendingDown = pendingUp = false;
            current = pending ?? new Touch[0];
            pending = null;
        }

        internal static void EndFrame() {
            down = up = false;
            current = new Touch[0];
            buttons.Clear();
            keys.Clear();
        }

        internal static void Clear() {
            EndFrame();
            pending = null;
            held = pendingDown = pendingUp = false;
            mousePosition = Vector3.zero;
        }
    }
}
