/*
 * Base class for scene UI interfaces. Subclasses receive the injected scene and UI controllers and
 * can override the empty Open and Close hooks.
 */
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.UI
{

    public abstract class Interface : SceneObject
    {
        [Dependency]
        public SceneController SceneController { get; set; }

        [Dependency]
        public UIController UIController { get; set; }

        public virtual void Open() {
        }

        public virtual void Close() {
        }
    }
}
