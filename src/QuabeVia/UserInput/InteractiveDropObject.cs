/*
 * A drop slot for movable objects. Accept checks CanAccept, which allows anything unless
 * overridden, then schedules the accepted reactions. When an object was given, Accept tells it the
 * interaction ended here and watches for it being dragged away. After Delay whole seconds, the
 * OnAcceptedActions UnityEvent fires and then the Accepted event. When the accepted object next
 * starts a drag, OnReleasedActions fire once.
 */
using System;
using System.Collections;
using DRARITEC.Manipulation.Drop;
using QuabeVia.Manipulation;
using UnityEngine;
using UnityEngine.Events;
using MovableObject = DRARITEC.Manipulation.Controllers.MovableObject;

namespace QuabeVia.UserInput
{
    public class InteractiveDropObject : InteractiveObject  {
        public event Action<InteractiveDropObject, MovableObject> Accepted;

        [SerializeField]
        protected int Delay;

        [SerializeField]
        protected UnityEvent OnAcceptedActions;

        [SerializeField]
        protected UnityEvent OnReleasedActions;

        public void OnAccepted(InteractiveDropObject owner, MovableObject acceptedObject)
        {
            StartCoroutine(StartAccepted(owner, acceptedObject));
        }

        private IEnumerator StartAccepted(InteractiveDropObject owner, MovableObject acceptedObject)
        {
            yield return new WaitForSeconds(Delay);
            OnAcceptedActions.Invoke();
            if (Accepted != null) Accepted(owner, acceptedObject);
        }

        public virtual bool CanAccept(MovableObject otherObject)
        {
            return true;
        }

        public virtual SlotAcceptResult Accept(MovableObject otherObject, out Vector3 resultPos, AcceptInfo info)
        {
            // resultPos is always returned as zero, whatever the outcome.
            resultPos = Vector3.zero;

            if (!CanAccept(otherObject))
                return SlotAcceptResult.DontAccept;

            OnAccepted(this, otherObject);

            if (otherObject == null)
                return SlotAcceptResult.Accept;

            otherObject.OnInteractionComplete(this);

            otherObject.OnDragStartedCallback += OtherObjectOnDragStarted;

            return SlotAcceptResult.Accept;
        }

        protected virtual void OtherObjectOnDragStarted(MovableObject obj)
        {
            // Unsubscribing first makes the release one-shot for each accept.
            obj.OnDragStartedCallback -= OtherObjectOnDragStarted;
            OnReleasedActions.Invoke();
        }
    }
}
