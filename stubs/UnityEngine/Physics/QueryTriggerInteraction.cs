// Stand-in for the Unity engine: QueryTriggerInteraction.
namespace UnityEngine
{
    /// <summary>Whether a query hits trigger colliders; UseGlobal hits them, as the engine's default setting does.</summary>
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }
}
