/*
 * An InteractiveDropObject that receives Unity event-system drops through IDropHandler; its OnDrop
 * is empty and virtual for subclasses to override.
 */
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Generic.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace QuabeVia.UserInput
{
    public class EventDrop : InteractiveDropObject, IDropHandler {
        public virtual void OnDrop(PointerEventData eventData)
        {
        }
    }
}
