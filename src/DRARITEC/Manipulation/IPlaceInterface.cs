using DRARITEC.Manipulation.Controllers;

namespace DRARITEC.Manipulation
{
	/// <summary>
	/// A zone that reports the movable objects placed in it and taken out of it.
	/// </summary>
	public interface IPlaceInterface
	{
		event MovableObjectEventHandler OnPlaceEvent;
		event MovableObjectEventHandler OnReleaseEvent;
	}
}
