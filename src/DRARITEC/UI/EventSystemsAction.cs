/*
 * Relays Unity's EventSystem pointer and drag callbacks on this object as plain C# events, so
 * other code can react without implementing the handler interfaces itself. Each handler passes the
 * PointerEventData unchanged to its matching event.
 */
using System;
using UnityEngine.EventSystems;
using UnityEngine;

namespace DRARITEC.UI {

public class EventSystemsAction : MonoBehaviour, IPointerDownHandler, IPointerUpHandler,IDropHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public event Action<PointerEventData> PointerDown;
    public event Action<PointerEventData> PointerUp;
    public event Action<PointerEventData> Drop;
    public event Action<PointerEventData> Drag;
    public event Action<PointerEventData> BeginDrag;
    public event Action<PointerEventData> EndDrag;


    public void OnBeginDrag(PointerEventData eventData)
    {
        // An event with no subscribers is null, so every handler checks first, and with nobody
        // listening the callback does nothing.
        if (BeginDrag != null)
        {
            BeginDrag.Invoke(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (Drag != null)
        {
            Drag.Invoke(eventData);
        }
    }

    public void OnDrop(PointerEventData eventData)
    {
        if (Drop != null)
        {
            Drop.Invoke(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (EndDrag != null)
        {
            EndDrag.Invoke(eventData);
        }

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (PointerDown != null)
        {
            PointerDown.Invoke(eventData);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (PointerUp != null)
        {
            PointerUp.Invoke(eventData);
        }
    }
}
}
