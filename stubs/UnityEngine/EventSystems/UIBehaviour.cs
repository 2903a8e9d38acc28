// Stand-in for the Unity engine: UIBehaviour.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Base of the EventSystem's and the UI's components.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        /// <summary>
        /// True while the component is enabled and its object active in the hierarchy.
        /// </summary>
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
