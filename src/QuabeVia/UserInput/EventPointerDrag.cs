/*
 * Turns Unity event-system pointer and drag callbacks on this object into C# events. Each of the
 * six handler methods raises its matching event with the same PointerEventData, so other code can
 * react by subscribing instead of implementing the interfaces. Having no subscribers is fine,
 * since every handler checks for null first. The handlers are virtual, and an override that does
 * not call the base method stops that event from firing.
 */
using System;
using QuabeVia.Manipulation;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.EventSystems;

namespace QuabeVia.UserInput
{
    public class EventPointerDrag : InteractiveObjectController, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public event Action<PointerEventData> EventPointerClick;

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (EventPointerClick != null) EventPointerClick(eventData);
        }

        public event Action<PointerEventData> EventPointerDown;

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (EventPointerDown != null) EventPointerDown(eventData);
        }

        public event Action<PointerEventData> EventPointerUp;

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (EventPointerUp != null) EventPointerUp(eventData);
        }

        public event Action<PointerEventData> EventBeginDrag;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (EventBeginDrag != null) EventBeginDrag(eventData);
        }

        public event Action<PointerEventData> EventDrag;

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (EventDrag != null) EventDrag(eventData);
        }

        public event Action<PointerEventData> EventEndDrag;

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (EventEndDrag != null) EventEndDrag(eventData);
        }
    }
}
