// Stand-in for the Unity engine: Projector (nothing is projected).
namespace UnityEngine
{
    /// <summary>Projects a material onto the scene; here only whether it is enabled.</summary>
    public class Projector : Behaviour
    {
    }
}
