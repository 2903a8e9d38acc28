/*
 * A clickable StaticObject. Unless TouchController reports an object being dragged, it invokes its
 * inspector-set UnityEvent and then the base click handling. ChangeActive flips a GameObject's
 * active state and can be wired into that event.
 */
using DRARITEC.Manipulation.Controllers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace QuabeVia.Manipulation.Object
{
    class ClickableObject : StaticObject
    {
        [SerializeField]
        private UnityEvent _action;

        public void ChangeActive(GameObject obj)
        {
            obj.SetActive(!obj.activeInHierarchy);
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (UserInput.TouchController.IsDragObject) return;
            _action.Invoke();
            base.OnPointerClick(eventData);
        }
    }
}
