/*
 * Starts a delayed drop while another movable object is dragged and held above this one. When the
 * hover begins and the two objects have an interaction, a coroutine waits _delay seconds. It then
 * asks the dragged object's InteractionDrop to accept this object with DragAboveAccept. Ending the
 * hover, or finishing the drag of this object, stops the coroutine and clears _started.
 */
using System.Collections;
using DRARITEC.Config;
using DRARITEC.Manipulation.Controllers;
using UnityEngine;
using UnityEngine.Events;
using InteractionResult = DRARITEC.Config.InteractionResult;

namespace DRARITEC.Manipulation.Drag
{
    internal class DragAboveInteractionObject : QuabeVia.Manipulation.InteractiveObject, IDragAboveMovableObject
    {
        private MovableObject _thisMovableObject;
        /// <summary>
        /// Set when the delay coroutine starts and cleared by StopCutDelay; while it is set,
        /// further hover starts do not begin a second coroutine.
        /// </summary>
        private bool _started;

        private IEnumerator _corotine;

        [SerializeField]
        private float _delay = 2f;

        public override void Awake()
        {
            base.Awake();

            _thisMovableObject = GetComponentInParent<MovableObject>();
        }

        public void DragAboveMovableObjectStarted(MovableObject movableObject)
        {
            // Subscribes before the early return, so it runs on every hover start, including ones
            // that start no coroutine.
            _thisMovableObject.OnDragFinishedCallback += OnDragFinishedCallback;
            
            if (_thisMovableObject.GetInteractionWith(movableObject.name) == InteractionResult.NoInteraction || _started)
            {
                return;
            }

            _corotine = CutDelay(movableObject);
            StartCoroutine(_corotine);
        }

        private void OnDragFinishedCallback(MovableObject movableObject, DropInfo dropInfo)
        {
            movableObject.OnDragFinishedCallback -= OnDragFinishedCallback;

            StopCutDelay();
        }

        public void DragAboveMovableObjectFinished(MovableObject movableObject)
        {
            StopCutDelay();
        }

        private void StopCutDelay()
        {
            if (_corotine == null) 
            {
                return;
            }

            StopCoroutine(_corotine);
            _started = false;
        }

        private IEnumerator CutDelay(MovableObject mo)
        {
            var info = new Drop.AcceptInfo {AcceptType = Drop.AcceptType.DragAboveAccept};
            
            _started = true;
            yield return new WaitForSeconds(_delay);

            // Skips the drop if the hovering object was destroyed during the wait.
            if (mo == null)
            {
                yield break;
            }

            Vector3 fakePositon;
            mo.InteractionDrop.Accept(_thisMovableObject, out fakePositon, info);
        }
    }
}
