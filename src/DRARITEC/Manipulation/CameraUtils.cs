/*
 * Camera extension methods that hand hit testing and drag placement to a detector chosen per
 * camera. The AR detector is used when the camera carries a UnityARVideo component, and the
 * default detector otherwise. The sweep search also stores the detector's raycast hits in the
 * static Collisions property for later reads. BoundToLowerEdgeOfCamera and FindClosest work
 * directly with screen projection and physics queries.
 */
using System.Collections.Generic;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.ObjectDetector;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.XR.iOS;

namespace DRARITEC.Manipulation
{
    static class CameraUtils
    {
        public enum CameraVideoType
        {
            Default,
            ARKit
        }

        // пробрасывает расчёт координат объекта в камеру, в ней инкапсулированы утилиты поиска пересечений
        public static TransformContainer getWorldDragTransform(this Camera camera, Transform transform, Vector3 dragPos)
        {
            return Detector(camera).GetWorldDragTransform(camera, transform, dragPos);
        }
        public static Quaternion GetLookRotation(this Camera camera, Transform transform)
        {
            return Detector(camera).GetLookRotation(camera, transform);
        }
        public static Vector3 getWorldScaleFactor(this Camera camera)
        {
            return Detector(camera).GetWorldScaleFactor();
        }

        public static float getWorldZOffset(this Camera camera)
        {
            return Detector(camera).GetWorldZOffset();
        }
        public static Vector3 GetWorldDragPosition(this Camera camera, Vector3 position, Vector3 offset, float Z, string tag = null, int layer= 0)
        {
            return Detector(camera).GetWorldDragPosition(camera, position, offset, Z, tag, layer);
        }

        /// <summary>
        /// Overload for callers that don't need the hit point; the out value is discarded.
        /// </summary>
        public static SceneObject FindGameObjectUnder(this Camera camera, Vector2 position, int mask)
        {
            Vector3 collisionPos;
            return FindGameObjectUnder(camera, position, mask, out collisionPos);
        }

        public static SceneObject FindGameObjectUnder(this Camera camera, Vector2 position, int mask, out Vector3 collisionPos)
        {
            return Detector(camera).FindGameObjectUnder(camera, position, mask, out collisionPos);
        }

        public static SceneObject[] FindGameObjectsUnder(this Camera camera, Vector2 position, int mask, MovableObject movableObject)
        {
            return Detector(camera).FindGameObjectsUnder(camera, position, mask, movableObject);
        }

        public static List<SceneObject> FindGameObjectUnderSweep(this Camera camera, Vector2 position, MovableObject mo)
        {
            var list = Detector(camera).FindGameObjectUnderSweep(camera, position, mo);
            // Collisions is refreshed only here, so it holds the hits of the latest sweep from any
            // camera until the next sweep.
            Collisions = Detector(camera).GetCollisions();
            return list;
        }

        public static RaycastHit[] Collisions { get; private set; }
        public static CameraVideoType GetCameraVideoType(this Camera camera) {
	        return camera.GetComponent<UnityARVideo> () != null ? CameraVideoType.ARKit : CameraVideoType.Default;
        }

        /// <summary>
        /// The detector type is picked on each call by looking up UnityARVideo on the camera, so
        /// adding or removing that component changes the detector used from then on.
        /// </summary>
        public static IGameObjectDetector Detector(this Camera camera)
        {
            if (camera.GetCameraVideoType() == CameraVideoType.ARKit)
            {
                return GameObjectDetectorFactory<ARObjectDetector>.Instance();
            }
            return GameObjectDetectorFactory<DefaultObjectDetector>.Instance();
        }

        /// <summary>
        /// Lifts the object just enough that the bottom of its collision bounds is no longer below
        /// the screen edge.
        /// </summary>
        public static void BoundToLowerEdgeOfCamera(this Camera camera, MovableObject movableObject)
        {
            //calculate height by boundary points
            var bounds = movableObject.Collision.GetBounds();
            Vector3 lowBound = new Vector3(bounds.center.x, bounds.center.y - bounds.extents.y, bounds.center.z);
            Vector3 hightBound = new Vector3(bounds.center.x, bounds.center.y + bounds.extents.y, bounds.center.z);

            Vector3 screenPointLowBound = camera.WorldToScreenPoint(lowBound);
            Vector3 screenPointHightBound = camera.WorldToScreenPoint(hightBound);

            //if lower bound is not below screen – return
            if (screenPointLowBound.y >= 0) return;

            // The pixels-to-units ratio comes from the bounds' own vertical span. If the bottom
            // projects to y -50 and the top to 150, 2 world units cover 200 pixels, so the ratio
            // is 0.01 and the object rises 50 × 0.01 = 0.5.
            float height = screenPointHightBound.y - screenPointLowBound.y;
            float realHeight = hightBound.y - lowBound.y;

            //get height coefficient
            float heightCoefficient = realHeight / height;
            movableObject.transform.position += new Vector3(0, -screenPointLowBound.y * heightCoefficient);
        }

        /// <summary>
        /// A zero-radius OverlapSphere returns colliders that contain the point. The first one with
        /// a SceneObject on itself or a parent wins, and null comes back when none has one.
        /// </summary>
        public static SceneObject FindClosest(Vector3 position, int mask)
        {
            Collider[] colliders = Physics.OverlapSphere(position, 0, mask);
            foreach (var collider in colliders)
            {
                SceneObject result = collider.GetComponentInParent<SceneObject>();
                if (result != null) return result;
            }
            return null;
        }
    }
}
