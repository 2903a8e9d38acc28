// Stand-in for the Unity engine: Collider2D.
namespace UnityEngine
{
    /// <summary>A 2D collider, kept only as a type: there is no 2D physics here.</summary>
    public class Collider2D : Behaviour
    {
    }
}
