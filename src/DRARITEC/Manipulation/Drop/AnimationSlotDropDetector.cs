/*
 * A slot that plays an effect on the object dropped into it, then releases it. On a successful or
 * forced accept, the object loses physics and interaction, and its child IEffect plays with
 * OnAnimationEnd as the callback. The parent character, if there is one, is frozen the same way.
 * When the effect ends, the slot rejects the object and restores physics and interaction to both
 * the object and the character.
 */
using DRARITEC.Animation;
using DRARITEC.Config;
using DRARITEC.Manipulation.Controllers;
using UnityDI;
using UnityEngine;

namespace DRARITEC.Manipulation.Drop
{
    public class AnimationSlotDropDetector : SlotDropDetector
    {
        [Dependency]
        public Camera Camera { private get; set; }

        private IDropDetector _rejectedFromDropDetector;

        private MovableObject _charObject;

        [SerializeField]
        private Vector3 _offsetPositionAfterAnimation = Vector3.zero;

        protected override void Start()
        {
            base.Start();
            // Null when the slot is not under a character; every character step below is then
            // skipped.
            _charObject = GetComponentInParent<MovableObject>();
        }

        /// <summary>
        /// Refuses while its parent character is attached to a slot.
        /// </summary>
        public override bool CanAccept(MovableObject otherObject)
        {
            var isCharacterAttached = false;
            if (_charObject != null)
            {
                isCharacterAttached = _charObject.IsAttached;
            }

            return base.CanAccept(otherObject) && !isCharacterAttached;
        }

        public override SlotAcceptResult Accept(MovableObject otherObject, out Vector3 resultPos, AcceptInfo info)
        {
            _rejectedFromDropDetector = otherObject.GetComponentInParent<IDropDetector>();

            var result = base.Accept(otherObject, out resultPos, info);
            if (result == SlotAcceptResult.Accept)
            {
                InnerStartAnimatation(otherObject);
            }

            return result;
        }

        protected override void ForceAccept(MovableObject otherObject)
        {
            base.ForceAccept(otherObject);
            InnerStartAnimatation(otherObject);
        }

        private void InnerStartAnimatation(MovableObject otherObject)
        {
            otherObject.EnablePhysics(false);
            otherObject.DisableInteractiveObjects();

            var effect = otherObject.GetComponentInChildren<IEffect>();

            // With no effect the object is released at once. The character is not frozen in this
            // case, because the return comes before that step.
            if (effect == null)
            {
                Debug.LogError("Не найдена анимация на объекте: " + otherObject.name);
                OnAnimationEnd();
                return;
            }

            effect.Play(OnAnimationEnd);

            if (_charObject == null)
            {
                return;
            }

            _charObject.DisableInteractiveObjects();
            _charObject.EnablePhysics(false);
        }

        protected virtual void OnAnimationEnd()
        {
            // Captured before Reject so the object can still be restored afterwards; nothing
            // happens if the slot is already empty.
            MovableObject attachedObject = AttachedMovableObject;
            if (attachedObject == null)
            {
                return;
            }

            Reject();

            attachedObject.EnablePhysics(true);
            attachedObject.EnableInteractiveObjects();

            Vector3 pos = attachedObject.transform.position;

            Debug.LogError("Какая то фигня при завершении анимации");
            attachedObject.transform.position = pos;

            if (_charObject == null)
            {
                return;
            }

            _charObject.EnablePhysics(true);
            _charObject.EnableInteractiveObjects();
        }
    }
}
