// Stand-in for the Unity engine: PointerInputModule.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// An input module for pointers: keeps one PointerEventData per pointer id from its press to
    /// its release and sends the pointer events (down, up, click, potential drag, begin drag, drag,
    /// drop, end drag) as the engine does.
    /// </summary>
    public abstract class PointerInputModule : BaseInputModule
    {
        protected const int kMouseLeftId = -1;

        private readonly Dictionary<int, PointerEventData> _pointerData = new Dictionary<int, PointerEventData>();
        private readonly List<RaycastResult> _raycastResultCache = new List<RaycastResult>();

        /// <summary>
        /// The data kept for a pointer id (a finger id, or -1 for the mouse); null when that pointer
        /// is not down (a finger's data is dropped at its release).
        /// </summary>
        protected PointerEventData GetLastPointerEventData(int id)
        {
            PointerEventData data;
            _pointerData.TryGetValue(id, out data);
            return data;
        }

        /// <summary>
        /// Gets the data of a pointer id, making it when asked; true when it was made.
        /// </summary>
        protected bool GetPointerData(int id, out PointerEventData data, bool create)
        {
            if (!_pointerData.TryGetValue(id, out data) && create)
            {
                data = new PointerEventData(eventSystem) { pointerId = id };
                _pointerData.Add(id, data);
                return true;
            }

            return false;
        }

        protected void RemovePointerData(PointerEventData data)
        {
            _pointerData.Remove(data.pointerId);
        }

        public override void DeactivateModule()
        {
            base.DeactivateModule();
            foreach (var data in _pointerData.Values)
            {
                data.pointerEnter = null;
                data.hovered.Clear();
            }

            _pointerData.Clear();
        }

        /// <summary>
        /// Updates a finger's data from its touch: position, movement and what lies under it.
        /// </summary>
        protected PointerEventData GetTouchPointerEventData(Touch input, out bool pressed, out bool released)
        {
            PointerEventData data;
            var created = GetPointerData(input.fingerId, out data, true);

            pressed = created || input.phase == TouchPhase.Began;
            released = input.phase == TouchPhase.Ended;

            if (created)
            {
                data.position = input.position;
            }

            data.delta = pressed ? Vector2.zero : input.position - data.position;
            data.position = input.position;

            RaycastUnder(data);
            return data;
        }

        /// <summary>
        /// Sets pointerCurrentRaycast to the topmost object under the pointer.
        /// </summary>
        protected void RaycastUnder(PointerEventData data)
        {
            eventSystem.RaycastAll(data, _raycastResultCache);
            data.pointerCurrentRaycast = FindFirstRaycast(_raycastResultCache);
            _raycastResultCache.Clear();
        }

        /// <summary>
        /// Press: IPointerDown up the hierarchy of what is under the pointer, IInitializePotentialDrag
        /// to the drag handler. Release: IPointerUp to the pressed object, then IPointerClick if it is
        /// still the click handler under the pointer, else IDrop under the pointer after a drag, then
        /// IEndDrag to the dragged object.
        /// </summary>
        protected void ProcessPress(PointerEventData data, bool pressed, bool released, bool leavesOnRelease)
        {
            var currentOverGo = data.pointerCurrentRaycast.gameObject;

            if (pressed)
            {
                data.eligibleForClick = true;
                data.delta = Vector2.zero;
                data.dragging = false;
                data.useDragThreshold = true;
                data.pressPosition = data.position;
                data.pointerPressRaycast = data.pointerCurrentRaycast;

                SetEnter(data, currentOverGo);

                var newPressed = ExecuteEvents.ExecuteHierarchy(currentOverGo, data, ExecuteEvents.pointerDownHandler);
                if (newPressed == null)
                {
                    newPressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentOverGo);
                }

                data.pointerPress = newPressed;
                data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(currentOverGo);
                if (data.pointerDrag != null)
                {
                    ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
                }
            }

            if (released)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);

                var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentOverGo);
                if (data.pointerPress == clickHandler && data.eligibleForClick)
                {
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
                }
                else if (data.pointerDrag != null && data.dragging)
                {
                    ExecuteEvents.ExecuteHierarchy(currentOverGo, data, ExecuteEvents.dropHandler);
                }

                data.eligibleForClick = false;
                data.pointerPress = null;

                if (data.pointerDrag != null && data.dragging)
                {
                    ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
                }

                data.dragging = false;
                data.pointerDrag = null;

                if (leavesOnRelease)
                {
                    SetEnter(data, null);
                }
            }
        }

        /// <summary>
        /// Keeps pointerEnter and hovered on what is under the pointer.
        /// </summary>
        protected virtual void ProcessMove(PointerEventData data)
        {
            SetEnter(data, data.pointerCurrentRaycast.gameObject);
        }

        /// <summary>
        /// A moving pressed pointer begins a drag once past the threshold (IBeginDrag); while
        /// dragging, a pressed object other than the dragged one gets IPointerUp and loses the
        /// click, and the dragged object gets IDrag.
        /// </summary>
        protected virtual void ProcessDrag(PointerEventData data)
        {
            if (!data.IsPointerMoving() || data.pointerDrag == null)
            {
                return;
            }

            if (!data.dragging && ShouldStartDrag(data))
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                data.dragging = true;
            }

            if (data.dragging)
            {
                if (data.pointerPress != data.pointerDrag)
                {
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                    data.eligibleForClick = false;
                    data.pointerPress = null;
                }

                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
            }
        }

        private bool ShouldStartDrag(PointerEventData data)
        {
            if (!data.useDragThreshold)
            {
                return true;
            }

            float threshold = eventSystem.pixelDragThreshold;
            return (data.pressPosition - data.position).sqrMagnitude >= threshold * threshold;
        }

        private static void SetEnter(PointerEventData data, GameObject target)
        {
            if (target == null)
            {
                data.pointerEnter = null;
                data.hovered.Clear();
                return;
            }

            if (data.pointerEnter == target)
            {
                return;
            }

            data.pointerEnter = target;
            data.hovered.Clear();
            for (var t = target.transform; t != null; t = t.parent)
            {
                data.hovered.Add(t.gameObject);
            }
        }
    }
}
