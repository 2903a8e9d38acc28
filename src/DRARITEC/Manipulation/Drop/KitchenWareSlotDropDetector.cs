/*
 * Slot for kitchenware that may carry a slot of its own. An item is accepted only while this slot
 * is empty, its flags overlap the accepted flags, and any slot nested in the item is also empty.
 * Once the item is attached, the nested slot's collider is switched off.
 */
using DRARITEC.Config;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Interfaces;
using DRARITEC.State;
using DRARITEC.Unity;
using UnityEngine;

namespace DRARITEC.Manipulation.Drop
{
    public class KitchenWareSlotDropDetector : SlotDropDetector
    {
        public override bool CanAccept(MovableObject otherObject)
        {
            // An item with no nested slot counts as having a free one.
            bool otherHasFreeSlot = true;

            var slot = otherObject.GetComponentInChildren<SlotDropDetector>();
            if (slot != null)
            {
                otherHasFreeSlot = slot.AttachedMovableObject == null;
            }

            // Replaces the base rule entirely, so _acceptEnabled and the force accept and reject
            // lists are not consulted here.
            return AttachedMovableObject == null && ItemTypeHelper.HasAnyFlag(_acceptedFlags, otherObject.ItemCurrentFlags) && otherHasFreeSlot;
        }

        protected override void InnerAccept(MovableObject otherObject)
        {
            base.InnerAccept(otherObject);
            // Disables the collider of the accepted item's own slot, so nothing can be dropped
            // into it while it sits here.
            SetInnerSlot(false, otherObject);
        }

        void SetInnerSlot(bool enabled, MovableObject movableObject)
        {
            var slot = movableObject.GetComponentInChildren<SlotDropDetector>();
            if (slot != null)
            {
                slot.GetComponent<Collider>().enabled = enabled;
            }
        }
    }
}
