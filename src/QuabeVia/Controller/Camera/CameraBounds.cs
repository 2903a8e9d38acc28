/*
 * Marks out the area a scrolling camera may show. Four offsets around the transform define a
 * world-space rectangle in X and Y, read through Bounds, alongside serialized near and far
 * distances and a rotation axis given as an X/Z point. ScrollController reads Bounds and
 * AxisOfRotation every frame and uses this object's position and forward direction to build the
 * plane its view is measured on. OnDrawGizmos draws the same frame in the Scene view.
 */
using System;
using UnityEngine;

namespace QuabeVia.Controller.Camera
{
    public class CameraBounds : MonoBehaviour
    {
        [SerializeField]
        private DistanceBounds _distance;

        [SerializeField]
        private Vector2 _axisOfRotation;

        [SerializeField]
        public Vector3 CameraPosition;

        [SerializeField]
        public Quaternion CameraRotation;

        [SerializeField]
        private float _left = -1f;

        [SerializeField]
        private float _right = 1f;

        [SerializeField]
        private float _up = 1f;

        [SerializeField]
        private float _down = -1f;

        private Vector3 _pointLeft;

        private Vector3 _pointRight;

        private Vector3 _pointTop;

        private Vector3 _pointBottom;

        /// <summary>
        /// Built from the offsets around the transform position; for example at x = 10 with right 1
        /// and left -1 (or right -1 and left 1) the rect spans x from 9 to 11.
        /// </summary>
        public Rect Bounds
        {
            // Rotation is ignored here, and only x is reordered; _down always gives yMin and _up
            // always gives yMax.
            get
            {
                var pos = transform.position;
                return Rect.MinMaxRect(pos.x + Mathf.Min(_left, _right), pos.y + _down, pos.x + Mathf.Max(_left, _right), pos.y + _up);
            }
        }

        public DistanceBounds Distance
        {
            get { return _distance; }
        }

        public Vector2 AxisOfRotation
        {
            get { return _axisOfRotation; }
        }

        private void OnDrawGizmos()
        {
            if (UnityEngine.Camera.main != null)
            {
                // Each gizmo pass sets the object's x rotation to minus the main camera's x
                // rotation, with y and z zero. This changes the transform, and with it the plane
                // that ScrollController measures on.
                transform.eulerAngles = new Vector3(-UnityEngine.Camera.main.transform.eulerAngles.x, 0, 0);
            }

            Gizmos.color = Color.red;
            // These points use the local axes, so unlike Bounds they follow the rotation; the top
            // point is raised by 0.25, the sphere radius.
            _pointLeft = transform.TransformPoint(Vector3.right * _left);
            _pointRight = transform.TransformPoint(Vector3.right * _right);
            _pointTop = transform.TransformPoint(Vector3.up * (_up + 0.25f));
            _pointBottom = transform.TransformPoint(Vector3.up * _down);
            Gizmos.DrawSphere(_pointLeft, 0.25f);
            Gizmos.DrawSphere(_pointRight, 0.25f);
            Gizmos.DrawSphere(_pointTop, 0.25f);
            Gizmos.DrawSphere(_pointBottom, 0.25f);
            Gizmos.color = Color.yellow;
            Gizmos.DrawRay(_pointTop, transform.right * _left);
            Gizmos.DrawRay(_pointTop, transform.right * _right);
            Gizmos.DrawRay(_pointBottom, transform.right * _left);
            Gizmos.DrawRay(_pointBottom, transform.right * _right);
            Gizmos.DrawRay(_pointLeft, transform.up * _up);
            Gizmos.DrawRay(_pointRight, transform.up * _up);
            Gizmos.DrawRay(_pointLeft, transform.up * _down);
            Gizmos.DrawRay(_pointRight, transform.up * _down);
        }
    }

    [Serializable]
    public class DistanceBounds
    {
        public float Near;
        public float Far;
    }
}
