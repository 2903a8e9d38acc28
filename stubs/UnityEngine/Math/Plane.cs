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
