// Stand-in for the Unity engine: MeshFilter.
namespace UnityEngine
{
    /// <summary>Hands a mesh to the renderer of its GameObject; the mesh itself is not modelled.</summary>
    public class MeshFilter : Component
    {
    }
}
