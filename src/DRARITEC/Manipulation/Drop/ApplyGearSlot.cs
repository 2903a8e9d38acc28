/*
 * A slot that applies a dropped gear without calling the base Accept. An accepted object is moved
 * to _gearPosition, an optional effect prefab is spawned under the slot, and the configured
 * UnityEvent fires. Any Animator found on the object then receives the Play trigger.
 */
using System.Collections.Generic;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Unity;
using UnityEngine;
using UnityEngine.Events;

namespace DRARITEC.Manipulation.Drop
{
    public class ApplyGearSlot : SlotDropDetector
    {
        [SerializeField]
        private UnityEvent _onGearAppliedActions;

        [SerializeField]
        private List<MovableObject> _canActionObject;
        
        [SerializeField]
        private Transform _gearPosition;

        [SerializeField]
        private GameObject _effectAcceptFX;
        
        public override SlotAcceptResult Accept(MovableObject otherObject, out Vector3 resultPos, AcceptInfo info)
        {
            // Set before the checks, so the out value is _gearPosition even when the object is
            // refused.
            resultPos = _gearPosition.position;

            if (!CanAccept(otherObject))
            {
                return SlotAcceptResult.DontAccept;
            }
     
            // An empty list lets any object that passes CanAccept through.
            if (_canActionObject.Count != 0 && !_canActionObject.Contains(otherObject))
            {
                return SlotAcceptResult.DontAccept;
            }

            if (_effectAcceptFX)
            {
                GameObjectUtils.InstantiatePrefab(_effectAcceptFX, transform);
            }
            
            _onGearAppliedActions.Invoke();

            otherObject.transform.position = _gearPosition.position;
            
            Animator animator = otherObject.GetComponentInChildren<Animator>();

            if (animator != null)
            {
                animator.SetTrigger("Play");
            }
            
            return SlotAcceptResult.Accept;
        }
    }
}
