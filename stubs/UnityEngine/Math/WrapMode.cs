// Stand-in for the Unity engine: WrapMode.
namespace UnityEngine
{
    /// <summary>What a curve or animation does before its first and after its last key.</summary>
    public enum WrapMode
    {
        Default = 0,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }
}
