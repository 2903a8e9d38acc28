/*
 * A character slot for sitting in a car. The constructor makes it accept Character items with the
 * SitInCar state. Each inner accept, after the base accept, puts any
 * HandLessCharAnimationController found on the character into that state.
 */
using DRARITEC.Animation;
using DRARITEC.Config;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using JetBrains.Annotations;

namespace DRARITEC.Manipulation.Drop
{
    [UsedImplicitly]
    public class CarCharacterSlotDropDetector : CharacterSlotDropDetector
    {
        public CarCharacterSlotDropDetector()
        {
            _acceptedFlags = ItemType.Character;
            _state = CharacterBodyState.SitInCar;
        }
        
        protected override void InnerAccept(MovableObject otherObject)
        {
            base.InnerAccept(otherObject);
            
            var characterAnimController = otherObject.GetComponentInChildren<HandLessCharAnimationController>();
            if (characterAnimController != null)
            {
                characterAnimController.SetBodyState(_state);
            }
        }
    }
}
