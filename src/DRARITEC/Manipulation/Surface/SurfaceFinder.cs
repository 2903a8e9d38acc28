/*
 * Finds where a dragged object can be dropped by sweeping its Rigidbody from the camera along the
 * ray through a screen point. FindSurfaceToDrop takes a target SurfaceId from the first hit, or
 * else from the nearest accepting surface beyond it. FindPermittedSurface then probes around that
 * hit until SurfaceHelper.AboveGroundTest lands on the target. The object's transform is moved for
 * every probe and set back to its starting position before FindSurfaceToDrop returns. Camera and
 * Config are injected and must be set before use.
 */
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Unity.Extensions;
using QuabeVia;
using UnityDI;
using UnityEngine;

namespace DRARITEC.Manipulation.Surface {
    class SurfaceFinder: ISurfaceFinder {
        private const float Step = 0.1f;
        [Dependency]
        public Camera Camera { private get; set; }
        [Dependency]
        public ConfigManipulation Config { private get; set; }

        public SurfaceId FindSurfaceToDrop(MovableObject movableObject, Vector2 screenPos, out SurfaceInfo surfaceInfo) {
            var rb = movableObject.GetComponent<Rigidbody>();
            var cameraDirection = Camera.ScreenPointToRay(screenPos).direction;

            var pos = movableObject.transform.position;
            // Sweeps start from the object's transform, so the object is moved to the camera; pos
            // keeps its place for the restores below.
            movableObject.transform.position = Camera.transform.position;
            RaycastHit hitInfo;
            if (SurfaceHelper.MultiSweep(rb, cameraDirection, out hitInfo)) {
                Debug.DrawLine(Camera.transform.position, hitInfo.point, Color.green, 10);
                var idealSurfaceId = hitInfo.collider.GetComponentInParent<SurfaceId>();
                // A first hit on a surface this object may not occupy is dropped, and the search
                // then looks further along the ray.
                if (idealSurfaceId != null && !movableObject.CanBePlacedAt(idealSurfaceId.tag, hitInfo.collider.gameObject.layer)) {
                    
                    idealSurfaceId = null;
                }

                // The object still stands at the camera, so this is the camera position plus the
                // direction times the hit distance; a hit at 4 gives a point 4 units along the
                // ray.
                var idealPos = movableObject.transform.position + cameraDirection * hitInfo.distance;
                if (idealSurfaceId == null) {
                    movableObject.transform.position = idealPos;

                    // MultiSweepAll yields hits nearest first, so the loop keeps the closest
                    // accepting SurfaceId beyond the first hit.
                    var hits = SurfaceHelper.MultiSweepAll(rb, cameraDirection);
                    foreach (var hit in hits) {

                        idealSurfaceId = hit.collider.GetComponentInParent<SurfaceId>();
                        if (idealSurfaceId != null && !movableObject.CanBePlacedAt(idealSurfaceId.tag, hit.collider.gameObject.layer)) {
                            idealSurfaceId = null;
                        }

                        if (idealSurfaceId != null) {
                            break;
                        }
                    }
                    movableObject.transform.position = pos;
                }

                if (idealSurfaceId != null) {
                    surfaceInfo = FindPermittedSurface(movableObject, rb, cameraDirection, idealPos, idealSurfaceId);
                    movableObject.transform.position = pos;
                    if (surfaceInfo != null) {
                        return idealSurfaceId;
                    }
                }
            }
            Debug.Log("SurfaceFinder: " + movableObject.name + " nothing found to sweep with");
            surfaceInfo = null;
            movableObject.transform.position = pos;
            return null;
        }


        /// <summary>
        /// True at once when the camera has a UnityARCameraNearFar. Otherwise the object's z must
        /// be under the camera's z minus ClosestObjectDistance: camera z 10 and distance 2 need z
        /// below 8.
        /// </summary>
        private bool IsCloseEnough(MovableObject movableObject) {
            if (Camera.gameObject.HasComponent<UnityARCameraNearFar>()) {
                return true;
            }

            return movableObject.transform.position.z < Camera.transform.position.z - Config.ClosestObjectDistance;
        }

        private SurfaceInfo FindPermittedSurface(MovableObject movableObject, Rigidbody rb, Vector3 cameraDirection, Vector3 idealPos, SurfaceId idealSurfaceId) {
            // The first phase starts from idealPos with y set by SetY to idealPos.y + 100, and
            // steps against the camera direction before each probe.
            movableObject.transform.position = idealPos.SetY(idealPos.y + 100f);
            // AboveGroundTest leaves the object at the camera position, so after a probe this
            // check reads the camera's own z.
            while (Mathf.Abs(movableObject.transform.position.z) - Mathf.Abs(Camera.transform.position.z) > Config.ClosestObjectDistance) {

                movableObject.transform.position -= cameraDirection * Step;
                SurfaceInfo surfaceInfo;
                var aboveGroundResult = SurfaceHelper.AboveGroundTest(movableObject, rb, Camera.transform.position, cameraDirection, idealSurfaceId, out surfaceInfo);
                if (aboveGroundResult == SurfaceHelper.AboveGroundTestResult.Found) {

                    return surfaceInfo;
                }
            }
            // The second phase walks eight XZ directions. Diagonals are not normalised, so a
            // diagonal step covers about 0.14 units instead of 0.1.
            var dirForward = -Vector3.forward;
            var dirBackward = Vector3.forward;
            var dirLeft = -Vector3.right;
            var dirRight = Vector3.right;
            var dirLeftForward = -Vector3.right - Vector3.forward;
            var dirLeftBackward = -Vector3.right + Vector3.forward;
            var dirRightForward = Vector3.right - Vector3.forward;
            var dirRightBackward = Vector3.right + Vector3.forward;
            var dirs = new[] {dirForward, dirBackward, dirLeft, dirRight, dirLeftForward, dirLeftBackward, dirRightBackward, dirRightForward};
            foreach (var dir in dirs) {
                movableObject.transform.position = idealPos.SetY(idealPos.y);
                // lastPos carries the walk between probes, because each AboveGroundTest moves the
                // object to the camera; 15 steps reach 1.5 units along an axis.
                var lastPos = movableObject.transform.position;
                for (var i = 0; i < 15; i++) {
                    movableObject.transform.position = lastPos + dir * Step;
                    lastPos = movableObject.transform.position;
                    if (IsCloseEnough(movableObject)) {
                        SurfaceInfo surfaceInfo;
                        var aboveGroundResult = SurfaceHelper.AboveGroundTest(movableObject, rb, Camera.transform.position, cameraDirection, idealSurfaceId, out surfaceInfo);
                        if (aboveGroundResult == SurfaceHelper.AboveGroundTestResult.Found) {
                            return surfaceInfo;
                        }
                        // A Wall result ends this direction, while NotFound keeps stepping.
                        if (aboveGroundResult == SurfaceHelper.AboveGroundTestResult.Wall) {
                            break;
                        }
                    }
                }
            }

            Debug.DrawLine(movableObject.transform.position + Vector3.down * 100f, movableObject.transform.position, Color.red, 10);
            Debug.Log("SurfaceFinder: Not found enough place for drop " + movableObject.name);
            return null;
        }
    }
}
