// Stand-in for the Unity engine: Mesh.
namespace UnityEngine
{
    /// <summary>A mesh asset: only its name, since nothing is drawn.</summary>
    public class Mesh : Object
    {
    }
}
