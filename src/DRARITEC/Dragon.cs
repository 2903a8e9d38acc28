/*
 * A two-state dragon built on the switch's TapState. While it sleeps, the wake-up collider and the
 * sleep animation are on and the mouth slot is hidden. While it is awake, the mouth is shown.
 * WakeUp toggles only from sleep and Feed only from awake. Feed first generates a key and then
 * sends the dragon back to sleep. The key stays parented until the animator reports the next state
 * entry. A save before that detaches it and sets its height to 0.
 */
using DRARITEC.Manipulation;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.Generators;
using DRARITEC.Manipulation.Switch;
using DRARITEC.State;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC
{
    class Dragon : ActiveStateSwitch
    {
        private Animator _animator;
        private BoxCollider _wakepuCollider;
        private ConsumeSlotDropDetector _mouth;
        private ItemsGenerator _generator;
        private MovableObject _key;
        /// <summary>
        /// Sleeping is simply the switch's TapState.
        /// </summary>
        public bool IsSleeping => TapState;

        [Dependency]
        public IStateSerializer Serializer { get; set; }

        public override void Awake()
        {
            base.Awake();
            _wakepuCollider = GetComponent<BoxCollider>();
            _mouth = GetComponentInChildren<ConsumeSlotDropDetector>();
            _generator = GetComponentInChildren<ItemsGenerator>();
            _animator = GetComponentInChildren<Animator>();
        }

        /// <summary>
        /// Every toggle reapplies the animator flag, the collider and the mouth through Start.
        /// </summary>
        public override void Switch()
        {
            base.Switch();
            Start();
        }

        public void Start() {
            _animator.SetBool("Sleep", IsSleeping);
            _wakepuCollider.enabled = IsSleeping;
            _mouth.gameObject.SetActive(!IsSleeping);
        }

        public void WakeUp() {
            if (!IsSleeping)
            {
                return;
            }

            Switch();
            Start();
        }

        public void Feed()
        {
            if (IsSleeping)
            {
                return;
            }

            // The key is requested before the state flips back to sleeping.
            GenerateKey();
            Switch();
            Start();
        }

        private void GenerateKey()
        {
            // Subscribing before Generate catches the event even if it is raised inside the call.
            _generator.Generated += OnKeyGenerated;
            _generator.Generate();
        }

        /// <summary>
        /// Runs once: it removes itself, detaches the key and puts it at height 0 while keeping x
        /// and z.
        /// </summary>
        private void Saving() {
            Serializer.Saving -= Saving;
            _key.transform.SetParent(null);
            _key.transform.position = new Vector3(_key.transform.position.x, 0, _key.transform.position.z);
        }

        private void OnKeyGenerated(MovableObject key)
        {
            // Unsubscribes at once, so later generator output does not replace _key.
            _generator.Generated -= OnKeyGenerated;
            _key = key;
            // The key stays attached until the sleep state starts, then it is released once.
            _animator.GetBehaviour<MechanimStateEvents>().StateEntered += StartSleepingAnimationStateEntered;
            Serializer.Saving += Saving;
        }

        private void StartSleepingAnimationStateEntered()
        {
            // Also removes Saving, so a later save no longer moves the key.
            _animator.GetBehaviour<MechanimStateEvents>().StateEntered -= StartSleepingAnimationStateEntered;
            _key.transform.SetParent(null);
            Serializer.Saving -= Saving;
        }
    }
}
