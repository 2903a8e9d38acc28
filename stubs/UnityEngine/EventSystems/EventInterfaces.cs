// Stand-in for the Unity engine: the EventSystem's handler interfaces.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Base of every interface the input module sends events through.
    /// </summary>
    public interface IEventSystemHandler
    {
    }

    /// <summary>
    /// A pointer went down on the object (or on a child without a handler of its own).
    /// </summary>
    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    /// <summary>
    /// The pointer that went down on the object was released, wherever it is.
    /// </summary>
    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    /// <summary>
    /// A pointer went down and up on the same object.
    /// </summary>
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    /// <summary>
    /// A drag may start on the object (sent at the press, before any move).
    /// </summary>
    public interface IInitializePotentialDragHandler : IEventSystemHandler
    {
        void OnInitializePotentialDrag(PointerEventData eventData);
    }

    /// <summary>
    /// The pressed pointer moved past the drag threshold.
    /// </summary>
    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    /// <summary>
    /// The dragging pointer moved.
    /// </summary>
    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    /// <summary>
    /// The dragging pointer was released.
    /// </summary>
    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    /// <summary>
    /// A drag ended over the object.
    /// </summary>
    public interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }
}
