/*
 * Drop-surface finder that reports nothing: it sets surfaceInfo to null and returns null for any
 * object and point.
 */
using DRARITEC.Manipulation.Controllers;
using UnityEngine;

namespace DRARITEC.Manipulation.Surface {
    class ArSurfaceFinder : ISurfaceFinder{
        public SurfaceId FindSurfaceToDrop(MovableObject movableObject, Vector2 screenPos, out SurfaceInfo surfaceInfo) {
            surfaceInfo = null;
            return null;
        }
    }
}
