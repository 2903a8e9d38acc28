/*
 * Character slot that accepts only characters by default and logs when an attached character has a
 * CharacterAnimationController; accepting itself is left to the base class.
 */
using DRARITEC.Animation;
using DRARITEC.Config;
using DRARITEC.Manipulation.Controllers;
using UnityEngine;

namespace DRARITEC.Manipulation.Drop
{
    public class SpaceSlotDropDetector : CharacterSlotDropDetector
    {
        public GameObject AreaCape;
        private GameObject _old_cape;

        public SpaceSlotDropDetector()
        {
            // Default for new components; a serialized _acceptedFlags value replaces it.
            _acceptedFlags = ItemType.Character;
        }

        protected override void InnerAccept(MovableObject otherObject)
        {
            base.InnerAccept(otherObject);
            // Only logs; attaching has already been done by the base.
            if (otherObject.GetComponentInChildren<CharacterAnimationController>() != null)
            {
                Debug.Log("!!!Area In");
            }
        }

        public override SlotAcceptResult Accept(MovableObject otherObject, out Vector3 resultPos, AcceptInfo info)
        {
            // Zeroed first, then overwritten by the base call's result.
            resultPos = Vector3.zero;
            return base.Accept(otherObject, out resultPos, info);
        }
    }
}
