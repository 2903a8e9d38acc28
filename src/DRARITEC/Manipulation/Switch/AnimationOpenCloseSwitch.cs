/*
 * Open/close switch driving an Animator bool "IsOpened", an optional AnimationRotation and the
 * open and close sounds. Switch picks Open or Close from _closed, then raises SwitchCallback with
 * the open flag. Open and Close each raise OnSwitch with the closed flag, so the two events carry
 * opposite values for the same move. FastOpen and FastClose jump the Animator to its "Opened" or
 * "Closed" state without sound, rotation or events.
 */
using System;
using DRARITEC.Audio;
using DRARITEC.Manipulation.Interfaces;
using QuabeVia;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Manipulation.Switch {
    class AnimationOpenCloseSwitch : SceneObject, ISwitch, IActivatable {
        [SerializeField] protected Animator _animator = null;
        [SerializeField] private AnimationRotation _animation = null;
        [SerializeField] private bool _closed = true;
        [SerializeField] private Sound _openSound = Sound.None;
        [SerializeField] private Sound _closeSound = Sound.None;

        public event Action<bool> OnSwitch;

        public bool IsOpened {
            get { return !_closed; }
            set { _closed = value; }
        }

        public event Action<bool> SwitchCallback;

        /// <summary>
        /// SwitchCallback fires after Open or Close has run, and so after their OnSwitch.
        /// </summary>
        public virtual void Switch() {
            if (_closed) {
                Open();
            } else {
                Close();
            }

            if (SwitchCallback != null) {
                SwitchCallback(IsOpened);
            }
        }

        /// <summary>
        /// OnSwitch is raised before the rotation starts, so listeners see the new closed flag
        /// first.
        /// </summary>
        public virtual void Close() {
            _closeSound.Play(transform);

            if (_animator != null) {
                _animator.SetBool("IsOpened", false);
            }

            _closed = true;

            if (OnSwitch != null) {
                OnSwitch(_closed);
            }
            if (_animation != null) {
                _animation.Play(false);
            }
            _closed = true;
        }

        /// <summary>
        /// Here the rotation starts first, and OnSwitch follows once _closed is cleared.
        /// </summary>
        public virtual void Open() {
            _openSound.Play(transform);

            if (_animator != null) {
                _animator.SetBool("IsOpened", true);
            }
            if (_animation != null) {
                _animation.Play(true);
            }
            _closed = false;
            if (OnSwitch != null) {
                OnSwitch(_closed);
            }
        }

        /// <summary>
        /// Raises no event, so OnSwitch listeners such as SwitchStateSaver do not record this
        /// change.
        /// </summary>
        public virtual void FastOpen() {
            if (_animator != null) {
                _animator.SetBool("IsOpened", true);
                _animator.Play("Opened");
            }
            _closed = false;
        }

        public virtual void FastClose() {
            if (_animator != null) {
                _animator.SetBool("IsOpened", false);
                _animator.Play("Closed");
                _closed = true;
            }
        }

        public bool IsActive() {
            return _closed;
        }

        public void Activate(bool active) {
            if (active) {
                Deactivate();
            } else {
                Activate();
            }
        }

        public void Deactivate() {
            Close();
        }

        public void Activate(){
            Open();
        }
    }
}
