// Stand-in for the Unity engine: UnityAction.
namespace UnityEngine.Events
{
    /// <summary>
    /// A listener of a UnityEvent.
    /// </summary>
    public delegate void UnityAction();

    /// <summary>
    /// A listener of a UnityEvent with one argument.
    /// </summary>
    public delegate void UnityAction<T0>(T0 arg0);
}
