using DRARITEC.Config;
using UnityDI.SceneObjectBinding;

namespace DRARITEC.Manipulation.Drop
{
	public class ConsumeDecision : SceneObject, IConsumeDecision
	{
		public bool NeedToConsume(ConsumeSlotDropDetector slotDropDetector, Controllers.MovableObject otherObject)
		{
			// Items that can be placed on fire are kept; everything else is consumed.
			var check = !ItemTypeHelper.HasFlag(otherObject.ItemCurrentFlags, ItemType.CanBePlacedOnFire);
			return check;
		}
	}
}
