/*
 * Couples a slot with two ActiveStateSwitch toggles: the one set in the inspector and the one on
 * the object held by the slot. Clicking while the slot holds an object plays the bulb animation
 * and flips both. The held object's switch is cached in Start and on each accept, so objects put
 * in the slot are expected to carry an ActiveStateSwitch.
 */
using DRARITEC.Animation;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DRARITEC.Manipulation.Switch {
    class BulbSocketSwitchController : StaticObject {
        [SerializeField] private SlotDropDetector _slot = null;
        [SerializeField] private ActiveStateSwitch _switch = null;
        [SerializeField] private SingleActionAnimationController _bulbSwitcher = null;
        private ActiveStateSwitch _movableObjectSwitch;

        public override void Awake() {
            base.Awake();
            _slot.OnSlotRejectedCallback += OnSlotRejectedHandler;
            _slot.OnSlotAcceptCallback += OnSlotAcceptHandler;
        }

        protected override void Start() {
            base.Start();
            if (_slot.AttachedMovableObject != null) {
                _movableObjectSwitch = _slot.AttachedMovableObject.gameObject.GetComponent<ActiveStateSwitch>();
            }
        }

        private void OnSlotAcceptHandler(SlotDropDetector slot, MovableObject movableObject) {
            _movableObjectSwitch = movableObject.gameObject.GetComponent<ActiveStateSwitch>();
        }

        /// <summary>
        /// Acts only while the inspector switch is on, and then flips both toggles together.
        /// </summary>
        private void OnSlotRejectedHandler(SlotDropDetector slot, MovableObject movableObject) {
            if (!_switch.TapState) {
                return;
            }
            _movableObjectSwitch.Switch();
            _switch.Switch();
        }

        public override void OnPointerClick(PointerEventData eventData) {
            base.OnPointerClick(eventData);

            TryToChangeState();
        }

        /// <summary>
        /// Without an attached object the click does nothing, not even the bulb animation.
        /// </summary>
        private void TryToChangeState() {
            if (_slot.AttachedMovableObject == null) {
                return;
            }

            _bulbSwitcher.Play();
            _switch.Switch();
            _movableObjectSwitch.Switch();
        }
    }
}
