/*
 * Makes a character sitting in the zone's slot dance, and stops the dance when the slot rejects
 * it. Slot events are subscribed in Awake, so they are wired before Start looks at the slot.
 * Start, and each accepted drop, read the CharacterAnimationController of the attached object and
 * set its Dance flag. A reject clears the flag, stops coroutines and forgets the controller.
 */
using DRARITEC.Animation;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Spawn;
using DRARITEC.State;
using UnityDI;
using UnityEngine;

namespace DRARITEC.Manipulation.Controllers
{
    class AnimatedZoneController : StaticObject
    {
        [SerializeField] private SlotDropDetector _slot;

        private CharacterAnimationController _controller;

        [Dependency] public MovableObjectSpawner MovableObjectSpawner { get; set; }

        [Dependency]
        public ObjectIndexer ObjectIndexer { private get; set; }

        private CharacterAnimationController Controller
        {
            get { return _controller; }
            set
            {
                if (_controller == value) return;
                _controller = value;
            }
        }

        public override void Awake()
        {
            base.Awake();
            _slot.OnSlotRejectedCallback += OnNestSlotRejected;
            _slot.OnSlotAcceptCallback += OnNestSlotAccepted;
        }

        protected override void Start()
        {
            base.Start();
            Init();
        }

        private void Init()
        {
            var mo = _slot.AttachedMovableObject;
            // An empty slot leaves Controller unchanged and starts no dance.
            if (mo != null)
            {
                Controller =  mo.GetComponent<CharacterAnimationController>();
                Process();
            }
        }

        private void Process()
        {
            // Requires the attached object to carry a CharacterAnimationController, since
            // Controller is used here without a null check.
            Controller.Handler["Dance"] = true;
        }

        private void OnNestSlotRejected(SlotDropDetector slotDropDetector, MovableObject movableObject)
        {
            // Clearing the flag before dropping the reference leaves the rejected character no
            // longer dancing.
            Stop();
            Controller =  null;
        }

        private void OnNestSlotAccepted(SlotDropDetector slotDropDetector, MovableObject movableObject)
        {
            Init();
        }

        private void OnEggSlotAccepted(SlotDropDetector slotDropDetector, MovableObject movableObject)
        {
            Stop();
            Init();
        }

        private void OnEggSlotRejected()
        {
            Stop();
            Init();
            if (Controller != null)
            {
                Controller.Handler["EggLost"] = true;
            }
        }

        private void ClearStates()
        {
            Controller.Handler["Dance"] = false;
        }

        /// <summary>
        /// With no controller, only the coroutines are stopped.
        /// </summary>
        private void Stop()
        {
            if (Controller != null)
            {
                ClearStates();
            }
            StopAllCoroutines();
        }
    }
}
