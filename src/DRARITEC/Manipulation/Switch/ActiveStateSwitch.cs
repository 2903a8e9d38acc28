/*
 * Toggle that shows or hides a set of target objects according to one boolean state. Start applies
 * the current state. Switch plays the sound, flips the state, reapplies it and raises
 * OnSwitchCallback with the new value. The State property saves or restores that boolean under the
 * key "State".
 */
using System;
using DRARITEC.Audio;
using DRARITEC.State;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Manipulation.Switch {
    class ActiveStateSwitch : SceneObject, ISwitch, IStateSerializable {
        [SerializeField]
        private GameObject[] _targets = null;
        [SerializeField]
        protected bool _state = false;
        [SerializeField]
        private UniqueId _uniqueId = default;
        [SerializeField]
        private bool _saveState = true;
        [SerializeField]
        private Sound _sound = Sound.None;

        public event Action<bool> OnSwitchCallback;

        public bool TapState {
            get { return _state; }
        }

        protected void Start() {
            if (_targets == null || _targets.Length == 0) {
                Debug.LogWarning("Targets not set. Game object: " + gameObject.name, gameObject);
            }
            SetTargetsActive();
        }

        public virtual void Switch() {
            _sound.Play(transform);

            _state = !_state;
            Debug.Log("Switch " + (_state ? "on " : "off ") + gameObject.name);
            SetTargetsActive();

            if (OnSwitchCallback != null) {
                OnSwitchCallback(_state);
            }
        }

        private void SetTargetsActive() {
            foreach (var target in _targets) {
                target.SetActive(_state);
            }
        }

        public UniqueId UniqueId {
            get { return _uniqueId; }
            set { _uniqueId = value; }
        }

        /// <summary>
        /// Returns null when saving is off, so nothing is stored for this object.
        /// </summary>
        public ObjectState State {
            get {
                if (!_saveState) {
                    return null;
                }
                var objectState = new ObjectState();
                objectState.Add("State", _state);
                return objectState;
            }
            // Only _state changes here; targets follow at the next SetTargetsActive, from Start or
            // Switch. A missing key keeps the current state.
            set {
                if (value.ContainsKey("State")) {
                    _state = (bool)value["State"];
                }
            }
        }
    }
}
