using System.Linq;
using DRARITEC.Hint;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using UnityEngine;

namespace DRARITEC {
	/// <summary>
	/// Custom trampoline script with implement hint complete method.
	/// </summary>
    public class Trampoline : MonoBehaviour, IHintComplete {
        [SerializeField]
        private Animator _trampolineAnimator;

        private CharacterSlotDropDetector _slot;

        #region Unity Methods

		/// <summary>
		/// Set a slot detector.
		/// </summary>
		public void Awake() {
            // Throws in Awake if no slot detector is under this object.
            _slot = GetComponentInChildren<CharacterSlotDropDetector>();
            _slot.Accepted += SlotAccepted;
        }

		/// <summary>
		/// Search and set necessary behaviors to animator by animator state's event.
		/// </summary>
		public void Start() {
            // Covers a character already in the slot at load, which raises no Accepted event.
            var movableObject = _slot.AttachedMovableObject;
            if (movableObject != null) {
                var staeEvents = movableObject.GetComponentInChildren<Animator>().GetBehaviours<MechanimStateEvents>().Where(staeEvent => staeEvent.AnimationName == "Jump");
                foreach (var staeEvent in staeEvents) {
                    staeEvent.FrameReached += OnFrameReached;
                    // The drag handler is added once per matching behaviour; with several Jump
                    // behaviours it is added several times and only one copy is removed per drag.
                    movableObject.OnDragStartedCallback += MovableObjectDragStarted;
                }
            }
        }

		/// <summary>
		/// Sets and search behaviors on slot accept callback.
		/// </summary>
		private void SlotAccepted(InteractiveDropObject arg1, MovableObject movableObject) {
            var staeEvents = movableObject.GetComponentInChildren<Animator>().GetBehaviours<MechanimStateEvents>().Where(staeEvent => staeEvent.AnimationName == "Jump");
            foreach (var staeEvent in staeEvents) {
                staeEvent.FrameReached += OnFrameReached;
                movableObject.OnDragStartedCallback += MovableObjectDragStarted;
            }
        }

		/// <summary>
		/// Free behaviors on drag movable object.
		/// </summary>
		private void MovableObjectDragStarted(MovableObject movableObject) {
            // Unsubscribes first so leaving the slot detaches the jump hook once.
            movableObject.OnDragStartedCallback -= MovableObjectDragStarted;
            var staeEvents = movableObject.GetComponentInChildren<Animator>().GetBehaviours<MechanimStateEvents>().Where(staeEvent => staeEvent.AnimationName == "Jump");
            foreach (var staeEvent in staeEvents) {
                staeEvent.FrameReached -= OnFrameReached;
            }
        }

		/// <summary>
		/// Play and set trigger to animator.
		/// </summary>
		private void OnFrameReached() {
            // The trampoline animates on the jump's reached frame.
            _trampolineAnimator.SetTrigger("Play");
        }

		/// <summary>
		/// Implementation of IHintComplete interface.
		/// </summary>
		public bool IsHintComplete() {
			return true;
        }
        #endregion
    }
}
