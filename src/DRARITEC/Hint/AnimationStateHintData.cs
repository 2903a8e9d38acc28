/*
 * Hint data that counts as met once the owner's animation controller enters one of the listed body
 * states. Setting Owner moves the body-state subscription to the new owner's controller. The first
 * matching state change raises Satisfied and unsubscribes.
 */
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Animation;
using DRARITEC.Manipulation.Controllers;

namespace DRARITEC.Hint
{
    public class AnimationStateHintData : RandomHintData
    {
        private HandLessCharAnimationController _animationController;
        
        public List<CharacterBodyState> CheckBodyStates = new List<CharacterBodyState>();
        
        public AnimationStateHintData()
        {
        }

        public AnimationStateHintData(RandomHintData hintData) 
            : base(hintData)
        {
        }

        public override bool IsSatisfied
        {
            get
            {
                // Read live from the controller: true only when an owner with a controller is set
                // and its current body state is listed. The value stored by the setter is not
                // consulted here.
                return _animationController != null && CheckBodyStates.Any(state => state == _animationController.BodyState);
            }
            set
            {
                base.IsSatisfied = value;
            }
        }

        public override CharacterMovableObject Owner
        {
            get
            {
                return base.Owner;
            }
            set
            {
                base.Owner = value;
                if (_animationController != null)
                {
                    _animationController.OnBodyStateChangedCallback -= CharacterAnimationControllerOnBodyStateChanged;
                }

                // The Unity bool test treats a destroyed owner like null, which leaves no
                // controller. Subscription is skipped when the current state already matches.
                _animationController = value ? value.GetComponent<HandLessCharAnimationController>() : null;
                
                if (_animationController != null && !IsSatisfied)
                {
                    _animationController.OnBodyStateChangedCallback += CharacterAnimationControllerOnBodyStateChanged;
                }
            }
        }

        private void CharacterAnimationControllerOnBodyStateChanged(HandLessCharAnimationController sender, CharacterBodyState characterBodyState)
        {
            if (CheckBodyStates.Contains(characterBodyState))
            {
                sender.OnBodyStateChangedCallback -= CharacterAnimationControllerOnBodyStateChanged;
                OnSatisfied();
            }
        }
    }
}
