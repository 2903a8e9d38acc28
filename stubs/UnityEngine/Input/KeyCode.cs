// Stand-in for the Unity engine: KeyCode (the keys src reads).
namespace UnityEngine
{
    /// <summary>
    /// Key codes, with the engine's values; Escape is also the Android back key.
    /// </summary>
    public enum KeyCode
    {
        Escape = 27
    }
}
