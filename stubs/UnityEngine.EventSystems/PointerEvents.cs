// Stand-in for UnityEngine.EventSystems pointer events (Unity UI): handler interfaces and the event data.
namespace UnityEngine.EventSystems {
    public interface IEventSystemHandler {
    }

    public interface IPointerDownHandler : IEventSystemHandler {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler {
        void OnPointerExit(PointerEventData eventData);
    }

    public class PointerEventData {
        public Vector2 position { get; set; }
    }
}
