/*
 * Shared sweep and landing-test routines for the drop search. MultiSweep and MultiSweepAll wrap
 * Rigidbody sweeps in layer-collision toggles so that water is hit and SpaceChecker colliders are
 * not. MultiSweepAll also orders hits by distance and drops repeats. AboveGroundTest sweeps from
 * the camera toward the object's current position and reports whether the target surface is where
 * the object would land, filling a SurfaceInfo when it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Unity.Extensions;
using QuabeVia;
using UnityEngine;

namespace DRARITEC.Manipulation.Surface {
    class SurfaceHelper {
        /// <summary>
        /// Found fills surfaceInfo; Wall means a Wall-tagged collider came before any pick;
        /// NotFound covers the rest.
        /// </summary>
        public enum AboveGroundTestResult {
            Found,
            NotFound,
            Wall
        }

        /// <summary>
        /// Both sets are cleared at the start of each MultiSweepAll enumeration, so one enumeration
        /// must finish before another starts.
        /// </summary>
        private static HashSet<Collider> uniqueColliders = new HashSet<Collider>();
        private static HashSet<SurfaceTag> uniqueSurfaces = new HashSet<SurfaceTag>();


        public static AboveGroundTestResult AboveGroundTest(MovableObject movableObject, Rigidbody rb, Vector3 cameraPos, Vector3 camDirection,
            SurfaceId idealSurfaceId, out SurfaceInfo surfaceInfo) {
            surfaceInfo = null;

            // The direction runs from the camera to where the object stands now; the object is
            // then left at the camera position for callers to handle.
            var dir = (movableObject.transform.position - cameraPos).normalized;
            movableObject.transform.position = cameraPos;
            var hits = MultiSweepAll(rb, dir).ToList();
            Debug.DrawRay(cameraPos, dir * 30, Color.magenta, 10);
            var idealIndex = -1;
            RaycastHit hit;
            // firstWaterHit stays a default hit when no water is crossed; WaterHitPoint is then not
            // used, as InWater is false.
            var firstWaterHit = new RaycastHit();
            var surfaceCount = 0;
            var waterFind = false;
            var distance = 0f;

            for (var i = 0; i < hits.Count; i++) {
                hit = hits[i];
                // Hits are checked nearest first, so a Wall in front of the target ends the test
                // even when the target lies behind it.
                if (hit.collider.tag == "Wall") {
                    return AboveGroundTestResult.Wall;
                }

                var movableObjects = hits[i].collider.gameObject.GetComponentsInParent<MovableObject>();
                if (movableObjects.Any(mo => mo.InWater)) {
                    return AboveGroundTestResult.NotFound;
                }

                if (!waterFind) {
                    if (hits[i].collider.gameObject.layer == Layers.Water.LayerIndex) {
                        waterFind = true;
                        firstWaterHit = hits[i];
                    }
                }


                // A surface counts only if its hit lies beyond distance, the far reach of earlier
                // non-water hits. Because && binds tighter than ||, the pick is the ideal
                // SurfaceId or a Floor that is the first counted surface, when the object may be
                // placed there.
                var surfaceId = hits[i].collider.GetComponentInParent<SurfaceId>();
                if (surfaceId != null) {
                    if (hits[i].distance > distance) {
                        surfaceCount++;
                        if (movableObject.CanBePlacedAt(surfaceId.tag, hits[i].collider.gameObject.layer)) {
                            if (surfaceId == idealSurfaceId || surfaceId.tag == "Floor" && surfaceCount == 1) {
                                idealIndex = i;
                                break;
                            }
                        }

                        
                    }
                }

                if (hits[i].collider.gameObject.layer != Layers.Water.LayerIndex) {
                    // Reach is the hit distance plus the collider height plus 0.2: a table hit at
                    // 5 with height 0.8 gives 6.0, so a surface hit at 5.5 is not counted and one
                    // at 6.3 is.
                    distance = Mathf.Max(distance, hits[i].distance + hits[i].collider.bounds.size.y + 0.2f);
                }
            }

            if (idealIndex != -1) {
                RaycastHit hitInfo = hits[idealIndex];

                Debug.DrawLine(movableObject.transform.position + Vector3.back, movableObject.transform.position + Vector3.forward, Color.yellow, 10);
                Debug.DrawLine(movableObject.transform.position + Vector3.left, movableObject.transform.position + Vector3.right, Color.yellow, 10);

                // Lands 0.1 units above the hit point; InWater tells whether a water hit came at
                // or before the chosen one.
                surfaceInfo = new SurfaceInfo {
                    LandingPos = hitInfo.point + new Vector3(0, 0.1f),
                    Layer = hitInfo.collider.gameObject.layer,
                    Tag = hitInfo.collider.tag,
                    InWater = waterFind,
                    WaterHitPoint = firstWaterHit.point,
                };
                Debug.DrawLine(hitInfo.point + Vector3.back, hitInfo.point + Vector3.forward, Color.black, 10);
                Debug.DrawLine(hitInfo.point + Vector3.left, hitInfo.point + Vector3.right, Color.black, 10);
                
                return AboveGroundTestResult.Found;
            }


            Debug.DrawLine(movableObject.transform.position + Vector3.down * 10f, movableObject.transform.position, Color.black, 10);

            return AboveGroundTestResult.NotFound;
        }

        /// <summary>
        /// Sets SpaceChecker ignored and water not ignored for the sweep. Afterwards water is left
        /// ignored and SpaceChecker not ignored, whatever the settings were before.
        /// </summary>
        public static bool MultiSweep(Rigidbody rb, Vector3 direction, out RaycastHit hit) {
            Physics.IgnoreLayerCollision(rb.gameObject.layer, Layers.SpaceChecker.LayerIndex, true);
            Physics.IgnoreLayerCollision(rb.gameObject.layer, Layers.Water.LayerIndex, false);
            var sweepResult = rb.SweepTest(direction, out hit);
            Physics.IgnoreLayerCollision(rb.gameObject.layer, Layers.Water.LayerIndex, true);
            Physics.IgnoreLayerCollision(rb.gameObject.layer, Layers.SpaceChecker.LayerIndex, false);
            return sweepResult;
        }


        /// <summary>
        /// As an iterator, the sweep and layer toggles run at the first MoveNext and not at the
        /// call, so the object must be at the sweep start when enumeration begins.
        /// </summary>
        public static IEnumerable<RaycastHit> MultiSweepAll(Rigidbody rb, Vector3 direction) {
            Physics.IgnoreLayerCollision(rb.gameObject.layer, Layers.SpaceChecker.LayerIndex, true);
            Physics.IgnoreLayerCollision(rb.gameObject.layer, Layers.Water.LayerIndex, false);
            var hits = rb.SweepTestAll(direction);
            Physics.IgnoreLayerCollision(rb.gameObject.layer, Layers.Water.LayerIndex, true);
            Physics.IgnoreLayerCollision(rb.gameObject.layer, Layers.SpaceChecker.LayerIndex, false);

            uniqueColliders.Clear();
            uniqueSurfaces.Clear();
            var ordered = hits.OrderBy(h => h.distance);
            // Only the nearest hit of each collider is kept, and among hits with a SurfaceId only
            // the first for each SurfaceId and layer pair; hits without a SurfaceId pass.
            foreach (var hit in ordered) {
                var process = false;
                var coll = hit.collider;
                if (!uniqueColliders.Contains(coll)) {
                    uniqueColliders.Add(coll);
                    process = true;
                }

                var surfaceId = coll.GetComponentInParent<SurfaceId>();
                if (process && CheckSurface(surfaceId, coll.gameObject.layer)) {
                    yield return hit;
                }
            }
        }

        private static bool CheckSurface(SurfaceId surfaceId, int layer) {
            if (surfaceId == null) {
                return true;
            }
            var surfaceTag = new SurfaceTag {id = surfaceId, layer = layer};
            if (uniqueSurfaces.Contains(surfaceTag)) {
                return false;
            }
            uniqueSurfaces.Add(surfaceTag);
            return true;
        }

        /// <summary>
        /// Key for uniqueSurfaces, compared field by field by the default struct equality.
        /// </summary>
        private struct SurfaceTag {
            public SurfaceId id;
            public int layer;
        }
    }
}
