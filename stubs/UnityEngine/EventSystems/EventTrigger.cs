// Stand-in for the Unity engine: EventTrigger (src only names the type).
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// A component whose events a view wires up; src only keeps references to it.
    /// </summary>
    public class EventTrigger : MonoBehaviour
    {
    }
}
