/*
 * A clickable scene object that raises OnClick with its GameObject name when the event system
 * reports a pointer click. The Start, pointer-down and pointer-up hooks are empty and left for
 * subclasses to override.
 */
using System;
using UnityDI.SceneObjectBinding;
using UnityEngine.EventSystems;

namespace DRARITEC.Manipulation.Controllers
{
    public class StaticObject : SceneObject, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        public event Action<string> OnClick;

        protected virtual void Start()
        {
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            OnClick?.Invoke(name);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }
    }
}
