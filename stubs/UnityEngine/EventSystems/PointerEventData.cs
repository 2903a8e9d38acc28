// Stand-in for the Unity engine: PointerEventData.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// The state of one pointer (a finger, by its finger id, or the mouse, id -1), kept by the
    /// input module from the press to the release and handed to every handler it calls. A handler
    /// may point the pointer elsewhere: the module sends later drag events to pointerDrag and the
    /// release to pointerPress as they stand then.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public int pointerId { get; set; }

        /// <summary>
        /// Screen position in pixels (origin bottom left).
        /// </summary>
        public Vector2 position { get; set; }

        /// <summary>
        /// Movement since the last frame.
        /// </summary>
        public Vector2 delta { get; set; }

        public Vector2 pressPosition { get; set; }

        /// <summary>
        /// The object that received the press (the first handler of IPointerDownHandler up the
        /// hierarchy of what was hit, else of IPointerClickHandler).
        /// </summary>
        public GameObject pointerPress { get; set; }

        /// <summary>
        /// The object that takes the drag events (the first IDragHandler up the hierarchy).
        /// </summary>
        public GameObject pointerDrag { get; set; }

        /// <summary>
        /// The object under the pointer.
        /// </summary>
        public GameObject pointerEnter { get; set; }

        /// <summary>
        /// The object under the pointer and its parents.
        /// </summary>
        public List<GameObject> hovered = new List<GameObject>();

        public RaycastResult pointerCurrentRaycast { get; set; }

        public RaycastResult pointerPressRaycast { get; set; }

        public bool eligibleForClick { get; set; }

        public bool dragging { get; set; }

        public bool useDragThreshold { get; set; }

        public bool IsPointerMoving()
        {
            return delta.sqrMagnitude > 0f;
        }
    }
}
