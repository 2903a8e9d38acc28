// Stand-in for the Unity engine: BoxCollider.
namespace UnityEngine
{
    /// <summary>A box of the given size around a local centre, turned and scaled with its transform.</summary>
    public class BoxCollider : Collider
    {
        [SerializeField]
        private Vector3 _center = Vector3.zero;

        [SerializeField]
        private Vector3 _size = Vector3.one;

        public Vector3 center
        {
            get { return _center; }
            set { _center = value; }
        }

        public Vector3 size
        {
            get { return _size; }
            set { _size = value; }
        }

        internal override PhysicsShape GetWorldShape()
        {
            return PhysicsShape.Box(transform.TransformPoint(_center), transform.rotation, ScaledHalf(_size, transform.lossyScale));
        }
    }
}
