// Stand-in for the Unity engine: EventSystem.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Turns input into pointer events: in its Update the first enabled input module on its object
    /// processes the frame's touches (or the mouse). Only the current EventSystem (the first one
    /// enabled) does so. RaycastAll lists what lies under a screen point: the UI graphics of every
    /// canvas, topmost first, then the colliders hit from the main camera, nearest first.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> _eventSystems = new List<EventSystem>();

        [SerializeField]
        private int _pixelDragThreshold = 10;

        private BaseInputModule _currentInputModule;

        /// <summary>
        /// The first enabled EventSystem, or null when none is enabled.
        /// </summary>
        public static EventSystem current
        {
            get { return _eventSystems.Count > 0 ? _eventSystems[0] : null; }
        }

        /// <summary>
        /// How far (in pixels) a pressed pointer moves before a drag begins.
        /// </summary>
        public int pixelDragThreshold
        {
            get { return _pixelDragThreshold; }
            set { _pixelDragThreshold = value; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            _eventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            if (_currentInputModule != null)
            {
                _currentInputModule.DeactivateModule();
                _currentInputModule = null;
            }

            _eventSystems.Remove(this);
            base.OnDisable();
        }

        protected virtual void Update()
        {
            if (current != this)
            {
                return;
            }

            BaseInputModule module = null;
            foreach (var candidate in GetComponents<BaseInputModule>())
            {
                if (candidate.IsActive())
                {
                    module = candidate;
                    break;
                }
            }

            if (module != _currentInputModule)
            {
                if (_currentInputModule != null)
                {
                    _currentInputModule.DeactivateModule();
                }

                _currentInputModule = module;
            }

            if (_currentInputModule != null)
            {
                _currentInputModule.Process();
            }
        }

        /// <summary>
        /// Fills raycastResults (cleared first) with everything under eventData.position.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            ScreenRaycaster.RaycastAll(eventData.position, raycastResults);
        }

        internal static void ClearAll()
        {
            _eventSystems.Clear();
        }
    }
}
