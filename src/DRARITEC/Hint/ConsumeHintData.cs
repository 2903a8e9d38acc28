/*
 * Hint data that is met when the owner's consume slot accepts an item whose flags overlap
 * ItemTypes. Setting Owner moves the Accepted subscription to the consume slot under the new
 * owner. The handler unsubscribes after raising Satisfied once.
 */
using DRARITEC.Config;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.StatesContainers;

namespace DRARITEC.Hint
{
    public class ConsumeHintData : RandomHintData
    {
        public ItemType ItemTypes;
        
        private ConsumeSlotDropDetector _consumeSlot;
        public string ConcreteConsumableName;
        
        public ConsumeHintData()
        {
        }

        public ConsumeHintData(RandomHintData hintData) 
            : base(hintData)
        {
        }

        protected virtual void ConsumeSlotOnAccepted(InteractiveDropObject sender, MovableObject acceptedMovableObject)
        {
            if (acceptedMovableObject.ItemCurrentFlags.HasAnyFlag(ItemTypes))
            {
                var container = acceptedMovableObject.GetComponentInChildren<StatesContainer>();

                // The soup check runs only when the item has a state container with a recorded
                // previous state. Otherwise any item with a matching flag satisfies the hint.
                if (container != null && container.PreviousState != null)
                {
                    // A drink hint is not met by an item whose previous state held soup.
                    if ((ItemTypes & ItemType.Drink) > 0 && container.PreviousState.Contains("Soup")) return;
                    // A non-drink hint needs the previous state to contain "Soup". Otherwise the
                    // item is ignored and the subscription stays.
                    if ((ItemTypes & ItemType.Drink) == 0  && !container.PreviousState.Contains("Soup")) return;
                }
                
                OnSatisfied();
                sender.Accepted -= ConsumeSlotOnAccepted;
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
                if (Owner != null)
                {
                    if (_consumeSlot != null)
                    {
                        _consumeSlot.Accepted -= ConsumeSlotOnAccepted;
                    }
                    // The new owner must have a ConsumeSlotDropDetector in its children, because
                    // the subscription below dereferences it. A null owner keeps the old
                    // subscription.
                    _consumeSlot = Owner.GetComponentInChildren<ConsumeSlotDropDetector>();
                    _consumeSlot.Accepted += ConsumeSlotOnAccepted;
                }
            }
        }
    }
}
