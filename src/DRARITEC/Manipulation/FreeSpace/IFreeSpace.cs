/*
 * Hands out free Transforms, one at a time or a requested count, plus a space counter.
 */
using System.Collections.Generic;

using UnityEngine;

namespace DRARITEC.Manipulation.FreeSpace
{
	public interface IFreeSpace
	{
		SpaceCounter GetFreeSpaceCounter();
		Transform GetFreeTransform();
		IEnumerable<Transform> GetFreeTransform(int count);
	}
}
