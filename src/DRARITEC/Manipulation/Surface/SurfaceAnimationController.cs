/*
 * Drives random body-state changes for character objects while they rest on the ARPlane of the
 * same GameObject. Start subscribes to the plane's place and release events. A placed
 * CharacterMovableObject gets a coroutine that keeps picking random entries of states. Releasing
 * it stops that coroutine and drops its dictionary entry, since StopCoroutine needs the same
 * enumerator that was started.
 */
using System.Collections;
using System.Collections.Generic;
using DRARITEC.Animation;
using DRARITEC.Manipulation.Controllers;
using UnityEngine;

namespace DRARITEC.Manipulation.Surface {
    [RequireComponent(typeof(ARPlane))]
    public class SurfaceAnimationController: MonoBehaviour {
        public CharacterBodyState[] states = null;
        public int SecondsTOChangeState = 1;
        private ARPlane _holder;
        private Dictionary<MovableObject, IEnumerator> _animationChanges = new Dictionary<MovableObject, IEnumerator>();
        void Start() {
            _holder = GetComponent<ARPlane>();
            _holder.OnPlaceEvent += OnPlace;
            _holder.OnReleaseEvent += OnRelease;
        }

        /// <summary>
        /// Loops until OnRelease stops it, and ends at once for objects without a
        /// CharacterAnimationController. Integer Random.Range excludes the top, so 3 states give
        /// index 0, 1 or 2.
        /// </summary>
        public IEnumerator RandomAnimation(MovableObject movable) {
            var controller = movable.GetComponent<CharacterAnimationController>();
            if (!controller) {
                yield break;
            }

            while (true) {
                var newStateIndex = Random.Range(0, states.Length);
                Debug.Log(newStateIndex);
                controller.SetBodyState(states[newStateIndex]);
                yield return new WaitForSeconds(SecondsTOChangeState);
            }
        }

        /// <summary>
        /// Add throws for an object that already has an entry, so each object must be released
        /// before it is placed again.
        /// </summary>
        public void InitStateChanger(MovableObject movable) {
            if (states == null || states.Length == 0) {
                return;
            }

            var enumerator = RandomAnimation(movable);
            _animationChanges.Add(movable, enumerator);
            StartCoroutine(enumerator);
        }

        /// <summary>
        /// Unsubscribes so the plane no longer calls into this component after it is destroyed.
        /// </summary>
        private void OnDestroy() {
            _holder.OnPlaceEvent -= OnPlace;
            _holder.OnReleaseEvent -= OnRelease;
        }

        private void OnPlace(MovableObject movableObject) {
            if (movableObject is CharacterMovableObject) {
                InitStateChanger(movableObject);
            }
        }

        private void OnRelease(MovableObject movableObject) {
            if (_animationChanges.ContainsKey(movableObject)) {
                StopCoroutine(_animationChanges[movableObject]);
                _animationChanges.Remove(movableObject);
            }
        }
    }
}
