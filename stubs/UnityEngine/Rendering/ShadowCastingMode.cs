// Stand-in for the Unity engine: UnityEngine.Rendering (the namespace src imports; nothing in it is called).
namespace UnityEngine.Rendering
{
    /// <summary>How a renderer casts shadows.</summary>
    public enum ShadowCastingMode
    {
    }
}
