/*
 * A slot that hides the attached object's graphics and shows _bluff in their place. After a normal
 * accept, the swap waits until the object reports that it has been placed, through a one-shot
 * OnPlacedCallback. A forced accept swaps at once. Reject reverses the swap before the base reject
 * runs, so the object's graphics are shown again.
 */
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using UnityEngine;

namespace DRARITEC.Manipulation.Drop
{
    public class BluffSlotDropDetector : SlotDropDetector
    {
        [SerializeField] public GameObject _bluff;

        public override SlotAcceptResult Accept(MovableObject otherObject, out Vector3 resultPos, AcceptInfo info)
        {
            SlotAcceptResult res = base.Accept(otherObject, out resultPos, info);

            if (res == SlotAcceptResult.Accept)
            {
                otherObject.OnPlacedCallback += OnPlaced;
            }

            return res;
        }

        protected override void ForceAccept(MovableObject otherObject)
        {
            base.ForceAccept(otherObject);
            SetBluff(true);
        }

        private void OnPlaced(MovableObject movableObject)
        {
            SetBluff(true);
            movableObject.OnPlacedCallback -= OnPlaced;
        }

        private void SetBluff(bool bluff)
        {
            _bluff.SetActive(bluff);
            AttachedMovableObject.Graphics.GameObject.SetActive(!bluff);
        }

        public override void Reject()
        {
            SetBluff(false);
            base.Reject();
        }
    }
}
