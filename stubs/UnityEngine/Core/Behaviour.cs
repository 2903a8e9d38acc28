// Stand-in for the Unity engine: Behaviour.
namespace UnityEngine
{
    /// <summary>A component that can be enabled and disabled.</summary>
    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                EngineLoop.BehaviourEnabledChanged(this);
            }
        }

        /// <summary>Sets the flag without any messages (loader and copies).</summary>
        internal void SetEnabledSilently(bool value)
        {
            _enabled = value;
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && !IsDestroyed && GameObjectOwner != null && GameObjectOwner.activeInHierarchy && Awoken; }
        }
    }
}
