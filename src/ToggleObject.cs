/*
 * For each slot in a list, shows an on or off GameObject depending on whether the slot holds an
 * attached object. At Start each element is set from whether its slot has any child transform, and
 * then the slot's accept and reject callbacks are hooked. After that, any accept or reject in any
 * listed slot re-evaluates every element.
 */
using System;
using System.Collections.Generic;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using UnityEngine;

public class ToggleObject : MonoBehaviour
{
    [SerializeField] private List<Element> _elements;

    private bool _isPlayAnimation;

    private void Start()
    {
        _elements.ForEach(el =>
        {
            el.ToggleChange(el.obj.transform.childCount != 0);
            SetCallback(el);
        });
    }

    private void SetCallback(Element el)
    {
        var slot = el.obj.GetComponent<SlotDropDetector>();

        if (!slot) return;
        slot.OnSlotAcceptCallback += OnSlotAcceptCallback;
        slot.OnSlotRejectedCallback += OnSlotRejectedCallback;
    }

    private void OnSlotRejectedCallback(SlotDropDetector arg1, MovableObject arg2)
    {
        TrueForAll();
    }

    private void OnSlotAcceptCallback(SlotDropDetector arg1, MovableObject arg2)
    {
        TrueForAll();
    }

    public void TrueForAll()
    {
        foreach (var e in _elements)
        {
            // An element is on only when its slot has an attached object whose IsAttached is true.
            e.ToggleChange(e.obj.AttachedMovableObject && e.obj.AttachedMovableObject.IsAttached);
        }
    }
}

[Serializable]
public class Element
{
    [SerializeField] public SlotDropDetector obj;

    [SerializeField] public GameObject stateOn;

    [SerializeField] public GameObject stateOff;
}

public static class ElementExt
{
    public static void ToggleChange(this Element e, bool isOn)
    {
        if (e.stateOn)
        {
            e.stateOn.SetActive(isOn);
        }

        if (e.stateOff)
        {
            e.stateOff.SetActive(!isOn);
        }
    }

    /// <summary>
    /// Unlike ToggleChange, sets both GameObjects to the same state, so the pair is shown or hidden
    /// together.
    /// </summary>
    public static void SetVisible(this Element e, bool visible)
    {
        if (e.stateOn)
        {
            e.stateOn.SetActive(visible);
        }

        if (e.stateOff)
        {
            e.stateOff.SetActive(visible);
        }
    }
}
