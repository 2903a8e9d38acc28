using UnityEngine;

namespace UnityDI.SceneObjectBinding
{
    /// <summary>
    /// A component whose [Dependency] properties are set by the current builder when it wakes.
    /// </summary>
    public class SceneObject : MonoBehaviour
    {
        /// <summary>
        /// The last SceneObjectBuilder created; null until one exists.
        /// </summary>
        internal static IBuilder Builder { get; set; }

        public virtual void Awake()
        {
            if (Builder == null)
            {
                Debug.LogWarning("UnityDI: no builder yet, " + name + " (" + GetType().FullName + ") is not built up");
                return;
            }
            Builder.BuildUp(this);
        }
    }
}
