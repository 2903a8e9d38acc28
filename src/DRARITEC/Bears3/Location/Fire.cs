/*
 * A particle fire whose start size is randomised in Create and that dies after a timed lifetime or
 * when an accepted object is dragged over it enough times. Each drag call from an accepted object
 * shrinks the start size by a fixed step and plays foam particles taken from the dragged object.
 * Dying raises EventDieFire, detaches the fire and parks it far away instead of destroying it.
 * Create must run before any drag call, because it caches the particle main module that the drag
 * code changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DRARITEC.Manipulation.Drag;
using DRARITEC.Manipulation.Interfaces;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Bears3.Location {
    public class Fire : SceneObject, IDragDetector {
        private ParticleSystem _fireFX;
        private ParticleSystem.MainModule _mainModule;
        /// <summary>
        /// Lifetime in seconds, waited through by the DieFire coroutine.
        /// </summary>
        private float _timeLife;
        private ParticleSystem _foamParticle;
        /// <summary>
        /// Kept so that putting the fire out early can stop the timed death.
        /// </summary>
        private Coroutine _dieFireRoutine;
        [SerializeField]
        private MinMaxParams _sizeFire;
        [SerializeField]
        private float _minSizeFire = 0.1f;
        [SerializeField]
        private float _deltaSizeFire = 0.005f;
        [SerializeField]
        private List<string> _foamAcceptList = new List<string>();

        public event Action EventDieFire;

        private float RandomValue(MinMaxParams param) {
            return UnityEngine.Random.Range(param.Min, param.Max);
        }

        public void Create(float timeLife) {
            _fireFX = GetComponent<ParticleSystem>();
            _mainModule = _fireFX.main;
            SetStartSize();
            _timeLife = timeLife;
            _dieFireRoutine = StartCoroutine(DieFire(_timeLife));
        }

        private void SetStartSize() {
            ParticleSystem.MinMaxCurve minMaxCurveSize = _mainModule.startSize;
            // A value in [Min, Max), for example 0.73 when Min is 0.5 and Max is 1.
            minMaxCurveSize.constant = RandomValue(_sizeFire);
            _mainModule.startSize = minMaxCurveSize;
        }

        private IEnumerator DieFire(float timeDie) {
            yield return new WaitForSeconds(timeDie);
            DieFire();
        }

        private void DieFire() {
            if (EventDieFire != null) {
                EventDieFire();
            }
            transform.SetParent(null);
            // The fire is parked and not destroyed, so its controller can attach it again later.
            transform.position = new Vector3(-1000, -1000, -1000);
            StopFoam();
        }

        /// <summary>
        /// Called repeatedly while dragging. Example: a start size of 0.3, a step of 0.005 and a
        /// minimum of 0.1 need about 40 calls before the fire goes out.
        /// </summary>
        public void OnDragAway(Manipulation.Controllers.MovableObject movableObject, Action<string> callbackDestroy) {
            if (!CanAccept(movableObject)) {
                return;
            }
            if (!_foamParticle) {
                // Foam comes from the first ParticleSystem in the dragged object's children. It
                // starts once and keeps playing until StopFoam clears it.
                _foamParticle = movableObject.GetComponentInChildren<ParticleSystem>();
                _foamParticle.Play();
            }

            ParticleSystem.MinMaxCurve minMaxCurveSize = _mainModule.startSize;
            minMaxCurveSize.constant -= _deltaSizeFire;
            _mainModule.startSize = minMaxCurveSize;

            if (_mainModule.startSize.constant <= _minSizeFire) {
                if (callbackDestroy != null) {
                    callbackDestroy(name);
                }
                StopFoam();
                // Put out before its time: the life timer is stopped so the fire does not die twice.
                StopCoroutine(_dieFireRoutine);
                DieFire();
            }
        }

        public void OnEndDragAway() {
            StopFoam();
        }

        public void OnDragOver(Manipulation.Controllers.MovableObject movableObject) {}

        public void StopFoam() {
            if (!_foamParticle) {
                return;
            }

            _foamParticle.Stop();
            // Clearing the field makes the next drag fetch and start the foam again.
            _foamParticle = null;
        }

        private bool CanAccept(Manipulation.Controllers.MovableObject otherObject) {
            // Acceptance is an exact match on the dragged GameObject's name.
            return _foamAcceptList.Contains(otherObject.name);
        }
     }
}
