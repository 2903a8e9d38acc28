// Stand-in for the Unity engine: RectTransformUtility.
namespace UnityEngine
{
    /// <summary>
    /// Between screen points and RectTransforms. With no camera (an overlay canvas) a screen point
    /// is the world point at the rect's depth.
    /// </summary>
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
            {
                return new Vector2(worldPoint.x, worldPoint.y);
            }

            var screenPoint = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(screenPoint.x, screenPoint.y);
        }

        /// <summary>
        /// The point in the rect's local space where the screen point meets the rect's plane; false
        /// when the line of sight runs along the plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 origin;
            Vector3 direction;
            if (cam == null)
            {
                origin = new Vector3(screenPoint.x, screenPoint.y, 0f);
                direction = Vector3.forward;
            }
            else
            {
                var ray = cam.ScreenPointToRay(screenPoint);
                origin = ray.origin;
                direction = ray.direction;
            }

            var normal = rect.rotation * Vector3.back;
            var along = Vector3.Dot(normal, direction);
            if (Mathf.Abs(along) < 1e-6f)
            {
                return false;
            }

            var distance = Vector3.Dot(normal, rect.position - origin) / along;
            if (cam != null && distance < 0f)
            {
                return false;
            }

            var local = rect.InverseTransformPoint(origin + direction * distance);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            return RectangleContainsScreenPoint(rect, screenPoint, null);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            // A rect scaled to nothing holds no point.
            Vector3 scale = rect.lossyScale;
            Vector2 localPoint;
            return scale.x != 0f && scale.y != 0f && ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out localPoint) && rect.rect.Contains(localPoint);
        }
    }
}
