// Stand-in for the Unity engine: BaseEventData.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Data of an event sent by the EventSystem.
    /// </summary>
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }
}
