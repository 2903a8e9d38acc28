// Stand-in for the Unity engine: SphereCollider.
using System;

namespace UnityEngine
{
    /// <summary>A sphere around a local centre; its radius grows with the largest axis of the world scale.</summary>
    public class SphereCollider : Collider
    {
        [SerializeField]
        private Vector3 _center = Vector3.zero;

        [SerializeField]
        private float _radius = 0.5f;

        internal override PhysicsShape GetWorldShape()
        {
            var scale = transform.lossyScale;
            var largest = Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            var c = transform.TransformPoint(_center);
            return PhysicsShape.Capsule(c, c, Math.Abs(_radius) * largest);
        }
    }
}
