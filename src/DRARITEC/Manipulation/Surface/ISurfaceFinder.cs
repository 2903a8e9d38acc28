/*
 * Finds the surface to drop a MovableObject on at a screen point, returning its id and info.
 */
using DRARITEC.Manipulation.Controllers;

using UnityEngine;

namespace DRARITEC.Manipulation.Surface
{
	public interface ISurfaceFinder
	{
		SurfaceId FindSurfaceToDrop(MovableObject movableObject, Vector2 screenPos, out SurfaceInfo surfaceInfo);
	}
}
