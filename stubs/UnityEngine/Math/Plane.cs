// Stand-in for the Unity engine: Plane.
using System;

namespace UnityEngine
{
    /// <summary>A plane: the points p with Dot(normal, p) + distance == 0.</summary>
    public struct Plane
    {
        private Vector3 _normal;
        private float _distance;

        /// <summary>Plane through inPoint with the given normal (normalized).</summary>
        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            _normal = inNormal.normalized;
            _distance = -Vector3.Dot(_normal, inPoint);
        }

        public Plane(Vector3 inNormal, float d)
        {
            _normal = inNormal.normalized;
            _distance = d;
        }

        /// <summary>Plane through three points; its normal follows the winding a, b, c (left-handed).</summary>
        public Plane(Vector3 a, Vector3 b, Vector3 c)
        {
            _normal = Vector3.Cross(b - a, c - a).normalized;
            _distance = -Vector3.Dot(_normal, a);
        }

        public Vector3 normal { get { return _normal; } set { _normal = value; } }
        public float distance { get { return _distance; } set { _distance = value; } }

        /// <summary>Signed distance: positive on the side the normal points to.</summary>
        public float GetDistanceToPoint(Vector3 point)
        {
            return Vector3.Dot(_normal, point) + _distance;
        }

        public bool GetSide(Vector3 point)
        {
            return GetDistanceToPoint(point) > 0f;
        }

        public Vector3 ClosestPointOnPlane(Vector3 point)
        {
            return point - _normal * GetDistanceToPoint(point);
        }

        /// <summary>
        /// Distance along the ray to the plane. False when the ray is parallel (enter 0) or the plane
        /// lies behind the origin (enter negative).
        /// </summary>
        public bool Raycast(Ray ray, out float enter)
        {
            float vdot = Vector3.Dot(ray.direction, _normal);
            float ndot = -Vector3.Dot(ray.origin, _normal) - _distance;
            if (Mathf.Approximately(vdot, 0f))
            {
                enter = 0f;
                return false;
            }
            enter = ndot / vdot;
            return enter > 0f;
        }

        public override string ToString()
        {
            return "(normal:" + _normal.ToString() + ", distance:" + _distance.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + ")";
        }
    }
}
