// Stand-in for the Unity engine: Rigidbody.
namespace UnityEngine
{
    /// <summary>
    /// Keeps its settings and owns the colliders on its object and below (up to another body).
    /// There is no simulation: it does not fall or move by itself. Its sweeps move its solid
    /// colliders along a direction and report what they would meet.
    /// </summary>
    public class Rigidbody : Component
    {
        [SerializeField]
        private bool _isKinematic;

        [SerializeField]
        private bool _useGravity = true;

        public bool isKinematic
        {
            get { return _isKinematic; }
            set { _isKinematic = value; }
        }

        public bool useGravity
        {
            get { return _useGravity; }
            set { _useGravity = value; }
        }

        /// <summary>The nearest collider the body would meet moving along direction; colliders it starts inside are not hit.</summary>
        public bool SweepTest(Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = Physics.Sweep(this, direction, maxDistance, queryTriggerInteraction, false);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        /// <summary>
        /// Every collider the body would meet moving along direction, not sorted by distance; one
        /// it starts inside comes with distance 0 and point zero.
        /// </summary>
        public RaycastHit[] SweepTestAll(Vector3 direction, float maxDistance = float.PositiveInfinity,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Physics.Sweep(this, direction, maxDistance, queryTriggerInteraction, true).ToArray();
        }
    }
}
