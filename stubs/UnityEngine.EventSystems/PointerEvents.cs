// Stand-in for UnityEngine.EventSystems pointer events (Unity UI): handler interfaces and the event data.
namespace UnityEngine.EventSystems {
    public interface IPointerDownHandler {
    }

    public interface IPointerUpHandler {
    }

    public interface IPointerEnterHandler {
    }

    public interface IPointerExitHandler {
    }

    public class PointerEventData {
    }
}
