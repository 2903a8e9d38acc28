using System.Collections.Generic;
using DRARITEC.Manipulation.Controllers;

namespace DRARITEC
{
	/// <summary>
	/// A holder (seat, zone) that can list the movable objects it holds.
	/// </summary>
	public interface IAttachments
	{
		List<MovableObject> GetAttachedMovableObjects();
	}
}
