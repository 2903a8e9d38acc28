
/*
 * Drop target that can reject, or accept a MovableObject and output the resulting position through
 * an out parameter.
 */
using DRARITEC.Manipulation.Controllers;

using UnityEngine;

namespace DRARITEC.Manipulation.Drop
{
	public interface IDropDetector
	{
		void Reject();
		SlotAcceptResult Accept(MovableObject otherObject, out Vector3 resultPos, AcceptInfo info);
	}
}
