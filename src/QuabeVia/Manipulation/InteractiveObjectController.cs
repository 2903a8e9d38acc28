/*
 * A SceneObject that, after base Awake, gathers the InteractiveObjects it directly owns and
 * switches all their colliders together through a disable counter. Its Start is empty and virtual
 * so subclasses can override it.
 */
using System.Linq;
using UnityDI.SceneObjectBinding;

namespace QuabeVia.Manipulation
{
    public abstract class InteractiveObjectController : SceneObject
    {
        private InteractiveObject[] _interactiveObjects;

        private int _isInteractiveObjectsCounter;

        public override void Awake()
        {
            base.Awake();
            _interactiveObjects = this.GetIOControllerChildrens<InteractiveObject>().ToArray();
        }

        protected virtual void Start()
        {
        }

        /// <summary>
        /// Calls nest: each Disable adds one and each Enable removes one, never going below zero.
        /// Objects are on only at zero, so two Disables followed by one Enable leave them off.
        /// </summary>
        public void EnableInteractiveObjects()
        {
            _isInteractiveObjectsCounter--;
            if (_isInteractiveObjectsCounter < 0) _isInteractiveObjectsCounter = 0;
            SetInteractiveObjectsEnabled();
        }

        public void DisableInteractiveObjects()
        {
            _isInteractiveObjectsCounter++;
            SetInteractiveObjectsEnabled();
        }

        private void SetInteractiveObjectsEnabled()
        {
            foreach (InteractiveObject interactiveObject in _interactiveObjects)
            {
                if (interactiveObject != null) interactiveObject.SetEnabled(IsInteractiveObjectsEnabled());
            }
        }

        private bool IsInteractiveObjectsEnabled()
        {
            return _isInteractiveObjectsCounter == 0;
        }
    }
}
