// Stand-in for the engine's UnityEngine.EventSystems: pointer event data and the handler interfaces the host calls.
namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components (a MonoBehaviour, as in the engine).</summary>
    public class UIBehaviour : MonoBehaviour
    {
    }

    /// <summary>Base of event data passed to handlers.</summary>
    public class BaseEventData
    {
    }

    /// <summary>
    /// A pointer (touch or mouse) event. The host builds one and calls the handler interfaces of the
    /// receiving component itself (PointerDown, BeginDrag, Drag, PointerUp, EndDrag).
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        /// <summary>Touch id (finger) or mouse button id.</summary>
        public int pointerId { get; set; }

        /// <summary>Current screen position in pixels.</summary>
        public Vector2 position { get; set; }

        /// <summary>Screen movement in pixels since the last event.</summary>
        public Vector2 delta { get; set; }
    }

    /// <summary>Marker of every event handler interface.</summary>
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
