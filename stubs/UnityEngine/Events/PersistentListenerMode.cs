// Stand-in for the Unity engine: PersistentListenerMode.
namespace UnityEngine.Events
{
    /// <summary>
    /// What a persistent call passes to its method: the event's own arguments, nothing, or a
    /// value of its own.
    /// </summary>
    public enum PersistentListenerMode
    {
        EventDefined = 0,
        Void = 1,
        Object = 2,
        Int = 3,
        Float = 4,
        String = 5,
        Bool = 6
    }
}
