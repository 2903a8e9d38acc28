// Stand-in for the Unity engine: Camera.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A camera's projection, with the engine's conventions: it looks along its transform's +z,
    /// screen and viewport origins are bottom-left, and the z of a screen or viewport point is
    /// its depth in front of the camera in world units. It covers the whole screen, or its target
    /// texture. Nothing is drawn: Render does nothing.
    /// </summary>
    public class Camera : Behaviour
    {
        [SerializeField]
        private float _fieldOfView = 60f;

        [SerializeField]
        private bool _orthographic;

        [SerializeField]
        private float _orthographicSize = 5f;

        [SerializeField]
        private float _nearClipPlane = 0.3f;

        [SerializeField]
        private float _farClipPlane = 1000f;

        [SerializeField]
        private int _cullingMask = -1;

        [SerializeField]
        private RenderTexture _targetTexture;

        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (var camera in FindObjectsOfType<Camera>())
                {
                    if (camera != null && camera.isActiveAndEnabled && camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>The vertical field of view in degrees.</summary>
        public float fieldOfView
        {
            get { return _fieldOfView; }
            set { _fieldOfView = value; }
        }

        public float nearClipPlane
        {
            get { return _nearClipPlane; }
            set { _nearClipPlane = value; }
        }

        public float farClipPlane
        {
            get { return _farClipPlane; }
            set { _farClipPlane = value; }
        }

        public int cullingMask
        {
            get { return _cullingMask; }
            set { _cullingMask = value; }
        }

        /// <summary>The texture the camera renders into instead of the screen; null for the screen.</summary>
        public RenderTexture targetTexture
        {
            get { return _targetTexture; }
            set { _targetTexture = value; }
        }

        /// <summary>Width over height of the screen (or of the target texture).</summary>
        public float aspect
        {
            get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; }
        }

        public int pixelWidth
        {
            get { return _targetTexture != null ? _targetTexture.width : Screen.width; }
        }

        public int pixelHeight
        {
            get { return _targetTexture != null ? _targetTexture.height : Screen.height; }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = _orthographic ? _orthographicSize : p.z * (float)Math.Tan(_fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(p.x / (halfHeight * aspect) * 0.5f + 0.5f, p.y / halfHeight * 0.5f + 0.5f, p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * ViewportToLocal(position);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewport(position));
        }

        /// <summary>A ray from the near clip plane through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewport(position));
        }

        /// <summary>A ray from the near clip plane through the viewport point.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            var origin = ViewportToWorldPoint(new Vector3(position.x, position.y, _nearClipPlane));
            var direction = _orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
            return new Ray(origin, direction);
        }

        /// <summary>Does nothing: there is no renderer.</summary>
        public void Render()
        {
        }

        private Vector3 ScreenToViewport(Vector3 position)
        {
            return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        }

        private Vector3 ViewportToLocal(Vector3 v)
        {
            float halfHeight = _orthographic ? _orthographicSize : v.z * (float)Math.Tan(_fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((v.x * 2f - 1f) * halfHeight * aspect, (v.y * 2f - 1f) * halfHeight, v.z);
        }
    }
}
