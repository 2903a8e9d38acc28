// Stand-in for the Unity engine: RaycastHit.
namespace UnityEngine
{
    /// <summary>What a ray or sweep hit: the collider, the point and the distance travelled.</summary>
    public struct RaycastHit
    {
        private Collider _collider;
        private Vector3 _point;
        private float _distance;

        internal RaycastHit(Collider collider, Vector3 point, float distance)
        {
            _collider = collider;
            _point = point;
            _distance = distance;
        }

        public Collider collider
        {
            get { return _collider; }
        }

        public Vector3 point
        {
            get { return _point; }
            set { _point = value; }
        }

        public float distance
        {
            get { return _distance; }
            set { _distance = value; }
        }
    }
}
