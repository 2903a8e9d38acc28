/*
 * Seat slot on a spline ride. It takes characters only while the SplineController roller is not
 * playing. When a character is attached, its hand-less animation controller is put into the
 * configured body state.
 */
using DRARITEC.Animation;
using DRARITEC.Config;
using DRARITEC.Manipulation.Controllers;
using FluffyUnderware.Curvy.Controllers;
using UnityEngine;

namespace DRARITEC.Manipulation.Drop
{
    public class RailSlotDropDetector : SlotDropDetector
    {
        [SerializeField] private SplineController _roller;
        /// <summary>
        /// Body state applied to the rider on attach; defaults to sitting.
        /// </summary>
        [SerializeField] private CharacterBodyState _state = CharacterBodyState.Sit;

        public RailSlotDropDetector()
        {
            // Becomes the default for new components; a serialized _acceptedFlags value replaces
            // it.
            _acceptedFlags = ItemType.Character;
        }

        protected override void InnerAccept(MovableObject otherObject)
        {
            // Drops are refused in Accept while the roller moves; a rider saved in the seat is
            // attached on reload (ForceAccept) even then.
            base.InnerAccept(otherObject);
            var animController = otherObject.GetComponentInChildren<HandLessCharAnimationController>();
            // Riders without this controller are attached without a pose change.
            if (animController != null)
            {
                animController.SetBodyState(_state);
            }
        }

        public override SlotAcceptResult Accept(MovableObject otherObject, out Vector3 resultPos, AcceptInfo info)
        {
            resultPos = Vector3.zero;
            // Refused while riding, with the result position at the origin.
            if (_roller.IsPlaying)
            {
                return SlotAcceptResult.DontAccept;
            }

            return base.Accept(otherObject, out resultPos, info);
        }
    }
}
