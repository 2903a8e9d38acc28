// Stand-in for the Unity engine: RaycastHit.
namespace UnityEngine
{
    /// <summary>What a ray or sweep hit: the collider, the point, the surface normal there and the distance travelled.</summary>
    public struct RaycastHit
    {
        private Collider _collider;
        private Vector3 _point;
        private Vector3 _normal;
        private float _distance;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            _collider = collider;
            _point = point;
            _normal = normal;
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

        public Vector3 normal
        {
            get { return _normal; }
            set { _normal = value; }
        }

        public float distance
        {
            get { return _distance; }
            set { _distance = value; }
        }

        /// <summary>The rigidbody of the collider hit, or null.</summary>
        public Rigidbody rigidbody
        {
            get { return _collider != null ? _collider.attachedRigidbody : null; }
        }

        /// <summary>The transform of the rigidbody hit, or else of the collider.</summary>
        public Transform transform
        {
            get
            {
                var body = rigidbody;
                if (body != null)
                {
                    return body.transform;
                }
                return _collider != null ? _collider.transform : null;
            }
        }
    }
}
