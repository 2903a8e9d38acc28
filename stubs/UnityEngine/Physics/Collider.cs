// Stand-in for the Unity engine: Collider.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Base of the 3D colliders. Its shape follows its transform at the moment of each query; a
    /// disabled collider, or one on an inactive object, takes part in nothing.
    /// </summary>
    public class Collider : Component
    {
        [SerializeField]
        private bool _enabled = true;

        [SerializeField]
        private bool _isTrigger;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public bool isTrigger
        {
            get { return _isTrigger; }
            set { _isTrigger = value; }
        }

        /// <summary>The rigidbody on this object or the nearest parent that has one.</summary>
        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        /// <summary>The world-space box around the collider; empty when it is disabled or inactive.</summary>
        public Bounds bounds
        {
            get { return IsActive ? GetWorldShape().GetBounds() : new Bounds(Vector3.zero, Vector3.zero); }
        }

        internal bool IsActive
        {
            get { return _enabled && gameObject.activeInHierarchy; }
        }

        /// <summary>The collider's shape in world space; each kind of collider gives its own.</summary>
        internal virtual PhysicsShape GetWorldShape()
        {
            return PhysicsShape.Box(transform.position, transform.rotation, Vector3.zero);
        }

        /// <summary>Half of a local size scaled by the transform's world scale.</summary>
        internal static Vector3 ScaledHalf(Vector3 size, Vector3 scale)
        {
            return new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), Math.Abs(size.z * scale.z)) * 0.5f;
        }
    }
}
