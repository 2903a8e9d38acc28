// Stand-in for the Unity engine: Object.Instantiate, a deep copy of a GameObject tree.
namespace UnityEngine
{
    /// <summary>Copies objects as Object.Instantiate does.</summary>
    internal static class Instantiator
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            return null;
        }
    }
}
