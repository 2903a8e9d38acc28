/*
 * Consumes any object unless its current item flags include CanBePlacedOnFire; the slot argument
 * is ignored.
 */
using DRARITEC.Config;
using UnityDI.SceneObjectBinding;

namespace DRARITEC.Manipulation.Drop
{
	public class ConsumeDecision : SceneObject, IConsumeDecision
	{
		public bool NeedToConsume(ConsumeSlotDropDetector slotDropDetector, Controllers.MovableObject otherObject)
		{
			return !ItemTypeHelper.HasFlag(otherObject.ItemCurrentFlags, ItemType.CanBePlacedOnFire);
		}
	}
}
