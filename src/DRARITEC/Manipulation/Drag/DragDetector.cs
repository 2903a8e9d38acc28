/*
 * Wraps a pointer-drag handler so that beginning and ending a drag also raise DragOverEvent and
 * DragAwayEvent. Both pass the MovableObject found on this object or a parent.
 */
using System;
using UnityEngine.EventSystems;
using DRARITEC.Manipulation.Controllers;

namespace DRARITEC.Manipulation.Drag
{
    internal class DragDetector : QuabeVia.UserInput.EventPointerDrag
    {
        public event Action<MovableObject> DragOverEvent;
        public event Action<MovableObject> DragAwayEvent;

        private MovableObject _movableObject;
        
        public override void Awake()
        {
            base.Awake();

            // Null when no MovableObject is found on this object or its parents; the events then
            // pass null.
            _movableObject = GetComponentInParent<MovableObject>();
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
            DragOverEvent?.Invoke(_movableObject);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            DragAwayEvent?.Invoke(_movableObject);
        }
    }
}
