using System;

namespace DRARITEC.Manipulation.Controllers
{
	/// <summary>
	/// Raises Activate with the movable object its event concerns, e.g. when a timer runs out for
	/// the object in a slot.
	/// </summary>
	public interface IEventController
	{
		event Action<MovableObject> Activate;
	}
}
