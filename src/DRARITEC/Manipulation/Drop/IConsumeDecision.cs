using DRARITEC.Manipulation.Controllers;
using distrib;

namespace DRARITEC.Manipulation.Drop
{
	/// <summary>
	/// Decides whether the slot consumes the other object.
	/// </summary>
	public interface IConsumeDecision
	{
		bool NeedToConsume(ConsumeSlotDropDetector slotDropDetector, MovableObject otherObject);
	}
}
