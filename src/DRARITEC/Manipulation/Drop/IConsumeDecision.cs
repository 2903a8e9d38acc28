/*
 * Decides whether a consume slot should consume the other MovableObject offered to it.
 */
using DRARITEC.Manipulation.Controllers;

namespace DRARITEC.Manipulation.Drop
{
	public interface IConsumeDecision
	{
		bool NeedToConsume(ConsumeSlotDropDetector slotDropDetector, MovableObject otherObject);
	}
}
