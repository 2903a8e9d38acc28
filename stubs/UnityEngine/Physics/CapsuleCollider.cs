// Stand-in for the Unity engine: CapsuleCollider.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A capsule around a local centre along the local X, Y or Z axis (direction 0, 1, 2). Its
    /// height scales with that axis, its radius with the larger of the other two.
    /// </summary>
    public class CapsuleCollider : Collider
    {
        [SerializeField]
        private Vector3 _center = Vector3.zero;

        [SerializeField]
        private float _radius = 0.5f;

        [SerializeField]
        private float _height = 2f;

        [SerializeField]
        private int _direction = 1;

        internal override PhysicsShape GetWorldShape()
        {
            var scale = transform.lossyScale;
            var absScale = new[] { Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z) };
            var axisIndex = _direction < 0 || _direction > 2 ? 1 : _direction;
            var local = axisIndex == 0 ? Vector3.right : axisIndex == 1 ? Vector3.up : Vector3.forward;
            var radius = Math.Abs(_radius) * Math.Max(absScale[(axisIndex + 1) % 3], absScale[(axisIndex + 2) % 3]);
            var halfHeight = Math.Max(Math.Abs(_height) * absScale[axisIndex] * 0.5f, radius);
            var axis = transform.rotation * local;
            var c = transform.TransformPoint(_center);
            return PhysicsShape.Capsule(c - axis * (halfHeight - radius), c + axis * (halfHeight - radius), radius);
        }
    }
}
