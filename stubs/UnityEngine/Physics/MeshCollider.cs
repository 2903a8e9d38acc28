// Stand-in for the Unity engine: MeshCollider.
namespace UnityEngine
{
    /// <summary>
    /// There are no meshes here, so a mesh collider is a box: the serialized fields _center and
    /// _size (set by a prefab file or EngineHost.SetSerializedField) give it in local space.
    /// </summary>
    public class MeshCollider : Collider
    {
        [SerializeField]
        private Vector3 _center = Vector3.zero;

        [SerializeField]
        private Vector3 _size = Vector3.one;

        internal override PhysicsShape GetWorldShape()
        {
            return PhysicsShape.Box(transform.TransformPoint(_center), transform.rotation, ScaledHalf(_size, transform.lossyScale));
        }
    }
}
