/*
 * Toggles an IActivatable on the assigned object when a press is released with no drag in between;
 * any drag since the last pointer down suppresses the toggle.
 */
using DRARITEC.Manipulation.Interfaces;
using UnityDI;
using UnityEngine;
using UnityEngine.EventSystems;
using DRARITEC.Manipulation.Controllers;


public class TapActivating : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{

    [SerializeField]
    private GameObject _activatable;
    [SerializeField]
    private DRARITEC.Manipulation.Controllers.MovableObject MovableObject;

    private IActivatable _activatableObject;

    private bool wasDragged;

    void Start()
    {
        // Fetched once in Start, so the assigned object must already carry an IActivatable
        // component.
        _activatableObject = _activatable.GetComponent<IActivatable>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        wasDragged = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!wasDragged)
        {
            _activatableObject.Activate(!_activatableObject.IsActive());
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        wasDragged = true;
    }
}
