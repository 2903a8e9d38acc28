/*
 * Lets an interactive object hold a character and watch that character's hand slots for one
 * object, identified by its GameObject name, and tells subclasses when that object is found or
 * lost. Accepting or force-accepting a character sets CharController. Its setter unsubscribes from
 * the old character's hands, subscribes to the new one's, and checks each hand for an object
 * already held. SpecialObject's setter tracks at most one object and listens for it being dragged
 * away, which clears it. Rejection tears the same state down without going through the setters.
 */
using DRARITEC.Animation;
using DRARITEC.Manipulation.Drop;
using QuabeVia.Manipulation;
using UnityEngine;
using HandSlotDropDetector = DRARITEC.Manipulation.Drop.HandSlotDropDetector;

namespace DRARITEC.Manipulation.Controllers.Special
{
    public abstract class CharacterWithSpecialObjectController : InteractiveObjectController, ISlotAcceptor
    {
        /// <summary>
        /// Compared with the attached object's name by exact string equality in CheckSlot.
        /// </summary>
        [SerializeField]
        private string _specialObjectFilter;

        private HandLessCharAnimationController _charController;

        private HandSlotDropDetector[] _hands;

        private MovableObject _specialObject;

        /// <summary>
        /// The setter's order matters. Old hands are unsubscribed and the special object is cleared
        /// before the field changes, so OnSpecialObjectLost still sees the old controller. For a
        /// non-null value, hands already holding something are checked before subscribing, and the
        /// character is set to Stand only if no hand held the special object.
        /// </summary>
        protected HandLessCharAnimationController CharController
        {
            get => _charController;
            private set
            {
                if (_charController != null)
                {
                    _hands = _charController.GetComponentsInChildren<HandSlotDropDetector>();
                    foreach (var hand in _hands)
                    {
                        hand.OnSlotAcceptCallback -= OnHandSlotAccepted;
                    }
                }

                if (value == null && _specialObject != null)
                {
                    SpecialObject = null;
                }

                _charController = value;

                if (_charController == null)
                {
                    return;
                }

                _hands = _charController.GetComponentsInChildren<HandSlotDropDetector>();
                foreach (var hand in _hands)
                {
                    CheckSlot(hand);
                    hand.OnSlotAcceptCallback += OnHandSlotAccepted;
                }

                if (SpecialObject == null)
                {
                    _charController.SetBodyState(CharacterBodyState.Stand);
                }
            }
        }

        /// <summary>
        /// While an object is tracked, a second non-null assignment is ignored, so the first
        /// matching hand wins. Setting null when nothing is tracked does nothing. Clearing calls
        /// OnSpecialObjectLost(false) before unhooking the drag callback.
        /// </summary>
        protected MovableObject SpecialObject
        {
            get => _specialObject;
            private set
            {
                if (value != null)
                {
                    if (_specialObject != null)
                    {
                        return;
                    }

                    _specialObject = value;
                    _specialObject.OnDragStartedCallback += OnSpecialObjectDragStarted;
                    OnSpecialObjectFound();
                }
                else
                {
                    if (_specialObject == null)
                    {
                        return;
                    }

                    OnSpecialObjectLost(false);
                    _specialObject.OnDragStartedCallback -= OnSpecialObjectDragStarted;
                    _specialObject = null;
                }
            }
        }

        private void OnHandSlotAccepted(SlotDropDetector slot, MovableObject movableObject)
        {
            CheckSlot(slot);
        }

        /// <summary>
        /// Runs both for hands already holding something when a character arrives and for each
        /// later hand accept.
        /// </summary>
        private void CheckSlot(SlotDropDetector slot)
        {
            if (CharController != null
                && slot.AttachedMovableObject != null
                && slot.AttachedMovableObject.name == _specialObjectFilter)
            {
                SpecialObject = slot.AttachedMovableObject;
            }
        }

        /// <summary>
        /// Picking the special object up out of a hand counts as losing it.
        /// </summary>
        private void OnSpecialObjectDragStarted(MovableObject specialObject)
        {
            SpecialObject = null;
        }

        /// <summary>
        /// Every character is accepted. A character without a HandLessCharAnimationController
        /// leaves CharController null, which still clears the previous character's state.
        /// </summary>
        public SlotAcceptResult OnSlotAccept(MovableObject characterObject, SlotDropDetector slot)
        {
            CharController = characterObject.GetComponent<HandLessCharAnimationController>();

            return SlotAcceptResult.Accept;
        }

        /// <summary>
        /// The only path that reports the loss with true, and only when both a character and a
        /// special object are present.
        /// </summary>
        public virtual void OnSlotRejected(MovableObject characterObject, SlotDropDetector slot)
        {
            if (_charController != null && _specialObject != null)
            {
                OnSpecialObjectLost(true);
            }

            // Fields are cleared directly, bypassing the setters, so the loss is not reported
            // twice; the drag callback is taken off the object first.
            if (_specialObject != null) _specialObject.OnDragStartedCallback -= OnSpecialObjectDragStarted;
            _charController = null;
            _specialObject = null;

            // _hands still holds the last character's hands, so an earlier accept must have set
            // it.
            foreach (HandSlotDropDetector hand in _hands)
            {
                hand.OnSlotAcceptCallback -= OnHandSlotAccepted;
            }
        }

        public void OnForceAccept(MovableObject characterObject, SlotDropDetector slot)
        {
            CharController = characterObject.GetComponent<HandLessCharAnimationController>();
        }

        protected abstract void OnSpecialObjectFound();

        protected abstract void OnSpecialObjectLost(bool character);
    }
}
