// Stand-in for UnityEngine.Camera (Unity engine): screen space equals world space on a 1280x720 screen, no rendering.
namespace UnityEngine {
    public class Camera : Behaviour {
        public Vector3 WorldToViewportPoint(Vector3 position) { return new Vector3(position.x / 1280f, position.y / 720f, position.z); }
    }

    public static class RectTransformUtility {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) {
            return rect.rect.Contains(rect.InverseTransformPoint(screenPoint));
        }

        /// <summary>
        /// Always true, and cam is ignored; Unity returns false when the point's ray misses the
        /// rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }
}
