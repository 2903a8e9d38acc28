/*
 * Turns Switch calls into a queue of "ShowEffect" animator triggers and plays them one at a time.
 * Update fires the next trigger only after OnAnimationEnd unlocks. OnAnimationEvent plays the
 * particle systems in round-robin order. The open and close overrides do nothing.
 */
using System.Collections.Generic;
using DRARITEC.Audio;
using UnityEngine;

namespace DRARITEC.Manipulation.Switch {
    class ParticleEffect : AnimationOpenCloseSwitch {
        [SerializeField]
        private ParticleSystem[] _particleSystems;
        private bool isLock = false;
        private int currentParticleID = 0;
        [SerializeField]
        private Sound _soundEffect = Sound.None;

        /// <summary>
        /// Each Switch adds one entry, so rapid taps are played back in turn instead of being
        /// dropped.
        /// </summary>
        private List<bool> _queve = new List<bool>();

        public override void Switch() {
            _queve.Add(true);
        }

        public override void Close() {
        }

        public override void Open() {
            
        }

        public override void FastOpen() {
        }

        public override void FastClose() {
        }

        private void OnAnimationEvent() {
            _particleSystems[currentParticleID].Play();
            // Example: with 3 systems, index 2 wraps to 0 and index 0 moves to 1.
            currentParticleID = (currentParticleID + 1) > (_particleSystems.Length - 1) ? 0 : (currentParticleID + 1);
        }

        private void OnAnimationEnd() {
            _soundEffect.Play();
            // Unlocking lets the next Update take the next queued trigger.
            isLock = false;
        }

        private void Update() {
            if (_queve.Count > 0 && !isLock) {
                _queve.RemoveAt(0);
                _animator.SetTrigger("ShowEffect");
                isLock = true;
            }
        }
    }
}
