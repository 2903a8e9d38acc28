/*
 * ActiveStateSwitch whose state follows whether its MovableObject is attached, counting only the
 * slot named _attachToSlot or no slot at all. On each Switch it also sets _inversedTargets to the
 * opposite of the state. It turns itself off when a drag starts.
 */
using DRARITEC.Manipulation.Controllers;
using UnityEngine;

namespace DRARITEC.Manipulation.Switch {
    class InSlotStateSwitch : ActiveStateSwitch {
        [SerializeField]
        private string _attachToSlot = null;
        [SerializeField]
        private GameObject[] _inversedTargets = null;

        /// <summary>
        /// Hides ActiveStateSwitch.Start rather than overriding it, so the base.Start call is what
        /// applies the targets.
        /// </summary>
        public void Start() {
            base.Start();
            var movableObject = GetComponent<MovableObject>();
            movableObject.OnPlacedCallback += MovableObjectOnPlacedCallback;
            movableObject.OnDragStartedCallback += MovableObjectOnDragStartedCallback;
            // Syncs the state at startup when the attachment state differs and the last slot is
            // the named one or none, as on placing.
            if (movableObject.IsAttached != _state) {
                if (movableObject.LasSlot == null || movableObject.LasSlot.name == _attachToSlot) {
                    Switch();
                }
            }
        }

        private void SetInversedTargets() {
            foreach (var target in _inversedTargets) {
                target.SetActive(!_state);
            }
        }
        
        public override void Switch() {
            base.Switch();
            SetInversedTargets();
        }

        private void MovableObjectOnDragStartedCallback(MovableObject obj) {
            if (_state) {
                Switch();
            }
        }

        /// <summary>
        /// A last slot with another name leaves the state alone. For example, an object attached to
        /// the named slot while _state is false switches it to true.
        /// </summary>
        private void MovableObjectOnPlacedCallback(MovableObject obj) {
            if (obj.LasSlot != null && obj.LasSlot.name != _attachToSlot) {
                return;
            }

            if (_state != obj.IsAttached) {
                Switch();
            }
        }

    }
}
