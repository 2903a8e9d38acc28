// Stand-in for the Unity engine: BaseInputModule.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// A component beside the EventSystem that turns the frame's input into events.
    /// </summary>
    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem
        {
            get { return GetComponent<EventSystem>(); }
        }

        /// <summary>
        /// Called by the EventSystem once a frame while this is its module.
        /// </summary>
        public abstract void Process();

        /// <summary>
        /// Called when the EventSystem stops using this module (it or the module was disabled).
        /// </summary>
        public virtual void DeactivateModule()
        {
        }

        protected static RaycastResult FindFirstRaycast(List<RaycastResult> candidates)
        {
            foreach (var candidate in candidates)
            {
                if (candidate.gameObject != null)
                {
                    return candidate;
                }
            }

            return new RaycastResult();
        }
    }
}
