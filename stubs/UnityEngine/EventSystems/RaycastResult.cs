// Stand-in for the Unity engine: RaycastResult.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// One object found under a screen point: a UI graphic, or a collider hit from the main camera.
    /// </summary>
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }

        /// <summary>
        /// Distance from the camera along the ray (0 for UI).
        /// </summary>
        public float distance;
    }
}
