/*
 * Slot-side hooks for a dropped MovableObject: accept it and return an accept result, react to its
 * rejection, or take it by forced accept.
 */
using DRARITEC.Manipulation.Controllers;

namespace DRARITEC.Manipulation.Drop
{
	public interface ISlotAcceptor
	{
		SlotAcceptResult OnSlotAccept(MovableObject otherObject, SlotDropDetector slot);

		void OnSlotRejected(MovableObject otherObject, SlotDropDetector slot);

		void OnForceAccept(MovableObject otherObject, SlotDropDetector slot);
	}
}
