/*
 * Lets listed objects switch the components of other objects on and off when they are dropped
 * into, or rejected from, the SlotDropDetector on this GameObject. Start resolves each entry of
 * Objects to its IActivatable component and subscribes to the detector's accept and reject
 * callbacks. A dropped object counts only when its name is in Activators and it has an IActivating
 * component. That component then gets Activate on accept, or Dectivate on reject, for every
 * resolved activatable.
 */
using System;
using System.Linq;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.Interfaces;
using UnityEngine;

namespace DRARITEC.Events
{
    [RequireComponent(typeof(SlotDropDetector))]
    public class ObjectActivateController : MonoBehaviour {
        [SerializeField]
        public GameObject[] Objects;
        [SerializeField]
        IActivatable[] Activatables;

        [SerializeField]
        public string[] Activators;

        private SlotDropDetector _slotDropDetector;
        
        private void Start()
        {
            // The array matches Objects by index; a null object, or one without IActivatable,
            // leaves a null slot that the handlers skip.
            Activatables = new IActivatable[Objects.Length];
            for (var i = 0; i < Objects.Length; i++)
            {
                var o = Objects[i];
                if (o != null)
                {
                    var activatable = o.GetComponent<IActivatable>();
                    if (activatable != null)
                    {
                        Activatables[i] = activatable;
                    }
                }
            }
            _slotDropDetector = GetComponent<SlotDropDetector>();
            _slotDropDetector.OnSlotAcceptCallback += OnDrop;
            _slotDropDetector.OnSlotRejectedCallback += OnReject;
        }

        private void OnReject(SlotDropDetector slotDropDetector, MovableObject movableObject)
        {
            if (Activators.Contains(movableObject.name))
            {
                var activating = movableObject.GetComponent<IActivating>();
                if (activating != null)
                {
                    foreach (var activatable in Activatables)
                    {
                        if(activatable!=null)
                            activating.Dectivate(activatable);
                    }
                }
            }
        }

        private void OnDrop(SlotDropDetector slotDropDetector, MovableObject movableObject)
        {
            // Matching uses the GameObject name exactly, so an instantiated copy named
            // "Key(Clone)" does not match "Key".
            if (Activators.Contains(movableObject.name))
            {
                var activating = movableObject.GetComponent<IActivating>();
                if (activating != null)
                {
                    foreach (var activatable in Activatables)
                    {
                        if(activatable != null)
                            activating.Activate(activatable);
                    }
                }
            }
        }
    }
}
