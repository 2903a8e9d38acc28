using System;
using DRARITEC.Manipulation.Controllers;

namespace DRARITEC
{
	/// <summary>
	/// A drop target that tells whether it takes a movable object and reports each one it took.
	/// </summary>
	public interface ISlotAcceptingObject
	{
		event Action<InteractiveDropObject, MovableObject> Accepted;
		bool CanAccept(MovableObject otherObject);
	}
}
