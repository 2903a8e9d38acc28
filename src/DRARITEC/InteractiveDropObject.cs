/*
 * Base drop target that decides whether a dragged MovableObject is taken, and fires designer-set
 * UnityEvents around that decision. Accept asks the virtual CanAccept. On success it starts a
 * coroutine that waits Delay seconds, then invokes OnAcceptedActions and the Accepted event. It
 * also subscribes to the object's drag start, so OnReleasedActions fire once when the object is
 * picked up again. Subclasses in this document override CanAccept and Accept, and several of them
 * call this Accept first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using DRARITEC.Audio;
using DRARITEC.Config;
using DRARITEC.Manipulation.Controllers;
using QuabeVia.Manipulation;
using UnityDI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace DRARITEC
{
    public class InteractiveDropObject : InteractiveObject, ISlotAcceptingObject
    {
        public event Action<InteractiveDropObject, MovableObject> Accepted;

        [SerializeField]
        protected int Delay = 0;
        [SerializeField]
        protected UnityEvent OnAcceptedActions;
        [SerializeField]
        protected UnityEvent OnRejectActions;
        [SerializeField]
        protected UnityEvent OnReleasedActions;

        public void OnAccepted(InteractiveDropObject owner, MovableObject acceptedObject)
        {
            StartCoroutine(StartAccepted(owner, acceptedObject));
        }

        private IEnumerator StartAccepted(InteractiveDropObject owner, MovableObject acceptedObject)
        {
            yield return new WaitForSeconds(Delay);
            if (OnAcceptedActions != null)
            {
                OnAcceptedActions.Invoke();
            }
            if (Accepted != null)
            {
                Accepted.Invoke(owner, acceptedObject);
            }
        }

        public virtual bool CanAccept(MovableObject otherObject)
        {
            return true;
        }

        public virtual Manipulation.Drop.SlotAcceptResult Accept(MovableObject otherObject, out Vector3 resultPos, Manipulation.Drop.AcceptInfo info)
        {
            resultPos = Vector3.zero;
            // On refusal the caller gets back the object's last stable position, or the origin
            // when the object is null, so the object can be returned there.
            if (!CanAccept(otherObject))
            {
                resultPos = otherObject ? otherObject.LastStablePos : Vector3.zero;
                return Manipulation.Drop.SlotAcceptResult.DontAccept;
            }
            // Runs before the null check, so the delayed actions and the Accepted event also fire
            // for a null object.
            OnAccepted(this, otherObject);
            if (otherObject == null)
            {
                return Manipulation.Drop.SlotAcceptResult.Accept;
            }
            otherObject.OnInteractionComplete(this);
            // Arms a one-shot release hook: OtherObjectOnDragStarted unsubscribes itself on the
            // next drag start before invoking OnReleasedActions.
            otherObject.OnDragStartedCallback += OtherObjectOnDragStarted;

            return Manipulation.Drop.SlotAcceptResult.Accept;
        }



        protected virtual void OtherObjectOnDragStarted(MovableObject obj)
        {
            obj.OnDragStartedCallback -= OtherObjectOnDragStarted;
            if (OnReleasedActions != null)
            {
                OnReleasedActions.Invoke();
            }
        }

        public virtual void Reject()
        {
            OnRejectActions.Invoke();
        }
    }
}
