/*
 * Tracks whether each wheel, body, engine and character slot holds an attached object. It checks
 * this on Start and again on every accept or reject from those slots. The combined result gates
 * Track.StartMoveCar and turns the barrier light, stats light and icon table indicators on or off.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.Bears3.Location {
    public class TrackStats : MonoBehaviour {
        [SerializeField]
        private List<Element> _wheel;
        [SerializeField]
        private Element _body;
        [SerializeField]
        private Element _engine;
        [SerializeField]
        private Element _char;
        [SerializeField]
        private Element _lightBarrier;
        [SerializeField]
        private Element _lightStats;
        [SerializeField]
        private Element _iconTable;

        private bool _isWheel;
        private bool _isBody;
        private bool _isEngine;
        private bool _isChar;

        #region Unity Methods

        private void Start() {
            ChangeStats();
            // Subscriptions happen after the first check, so the check reflects the parts already
            // placed in the scene.
            _wheel.ForEach(SetCallback);
            SetCallback(_body);
            SetCallback(_engine);
            SetCallback(_char);
        }
        #endregion

        #region Private Methods

        private void SetCallback(Element el) {
            // An element without an object or without a SlotDropDetector gets no callbacks, so its
            // status is only updated when another tracked slot changes.
            if (!el.obj) {
                return;
            }
            var slot = el.obj.GetComponent<Manipulation.Drop.SlotDropDetector>();
            if (!slot) {
                return;
            }
            slot.OnSlotAcceptCallback += OnSlotAcceptCallback;
            slot.OnSlotRejectedCallback += OnSlotRejectedCallback;
        }

        private void OnSlotRejectedCallback(Manipulation.Drop.SlotDropDetector arg1, Manipulation.Controllers.MovableObject arg2) {
            ChangeStats();
        }

        private void OnSlotAcceptCallback(Manipulation.Drop.SlotDropDetector arg1, Manipulation.Controllers.MovableObject arg2) {
            ChangeStats();
        }

        #endregion

        #region Public Methods

        public bool StatsTrueAll() {
            // Reads the cached flags, which are only as current as the last ChangeStats.
            return _isWheel && _isBody && _isEngine && _isChar;
        }

        public void ChangeStats() {
            // An empty wheel list counts as not complete, as an empty body, engine or character
            // slot does.
            _isWheel = _wheel.Count > 0 && _wheel.TrueForAll(HasChild);
            _isBody = HasChild(_body);
            _isEngine = HasChild(_engine);
            _isChar = HasChild(_char);
            if (StatsTrueAll()) {
                // When all parts are present, the first wheel element, the body and the engine are
                // hidden; the character is not. Nothing in this method shows them again.
                _wheel[0].SetVisible(false);
                _body.SetVisible(false);
                _engine.SetVisible(false);
            }
            _lightBarrier.ToggleChange(StatsTrueAll());
            _lightStats.ToggleChange(StatsTrueAll());
            _iconTable.ToggleChange(StatsTrueAll());
        }

        private bool HasChild(Element slot) {
            // An attached object must also report IsAttached. HasChild toggles the element's own
            // indicator as a side effect, so each call also updates that display.
            bool result = slot.obj && slot.obj.AttachedMovableObject && slot.obj.AttachedMovableObject.IsAttached;
            slot.ToggleChange(result);
            return result;
        }

        #endregion
    }
}
