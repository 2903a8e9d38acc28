/*
 * Runs a car along a spline as a state machine. StartMoveCar acts only from the none state and
 * only when TrackStats reports every part attached. It then plays the barrier, turns touch off,
 * resets the scroll camera and moves to the start state after one second. Update waits for the
 * camera to reach the car, then plays the spline and engine sound, and follows the car while
 * scaling it down inside one band of the track. When the car reaches either end, it waits for the
 * camera, knocks a random part off into free space and turns touch back on.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.FreeSpace;
using QuabeVia.Controller.Camera;
using QuabeVia.UserInput;
using FluffyUnderware.Curvy.Controllers;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Bears3.Location {
    public class Track : SceneObject {
        enum State {
            none,
            prestart,
            start,
            move,
            end
        }

        [SerializeField]
        private SplineController _track;
        [SerializeField]
        private GameObject _car;
        [SerializeField]
        private Animator _barrier;
        [SerializeField]
        private Animator _arm;
        [SerializeField]
        private TrackStats stats;

        /// <summary>
        /// Scale used while the car is inside the StartScale to EndScale band.
        /// </summary>
        private readonly Vector3 ScaleCar = new Vector3(.45f, .45f, .45f); 
        /// <summary>
        /// Bounds on the spline's relative position. Example: 0.8 lies inside the band, so the car
        /// shrinks to 0.45; 0.9 lies outside, so it grows back to 1.
        /// </summary>
        const float StartScale = 0.788f;
        const float EndScale = 0.848f;

		[Dependency]
		public TouchController TouchController { get; set; }

       private BaseScrollController _scrollController;
        public BaseScrollController ScrollController {
            get {
                if (!_scrollController) {
                    _scrollController = FindObjectOfType<BaseScrollController>();
                }
                return _scrollController;
            }
        }

        /// <summary>
        /// True only strictly between 0 and the spline length. Reaching either end makes the move
        /// state switch to end.
        /// </summary>
        public bool IsMoveCar {
            get {
                return Mathf.Abs(_track.AbsolutePosition) > 0f &&
                       Mathf.Abs(_track.AbsolutePosition - _track.Length) > 0f;
            }
        }

        private State _state;

        protected IFreeSpace _freeSpace;

        #region Unity Methods

        public override void Awake() {
            base.Awake();
            _freeSpace = GetComponentInChildren<IFreeSpace>();
        }

        #endregion

        #region Public Methods

        public void StartMoveCar() {
            if (_state != State.none) {
                return;
            }
            // The arm animation plays on every call from the none state, even when parts are
            // missing and the car does not start.
            _arm.SetTrigger("Play");

            if (stats.StatsTrueAll()) {
                _state = State.prestart;
                _barrier.SetTrigger("Play");
                TouchController.EnableTouch(false);
                ScrollController.SetDefaultPosition();
                // The state stays at prestart for one second, so calls during that time return
                // early.
                StartCoroutine(StateStart());
            }
        }

        IEnumerator StateStart() {
            yield return new WaitForSeconds(1f);
            _state = State.start;
        }

        #endregion

        #region Private Methods
        private void Update() {
            switch (_state) {
                case State.start:
                    // Moves from start to move only once the scroll camera reports it has reached
                    // the car.
                    if (ScrollController.MovedToPosition(_car.gameObject.transform.position)) {
                        _state = State.move;
                        _car.GetComponentInChildren<EngineSound>().Play();
                        _track.Prepare();
                        _track.Play();
                    }
                    break;
                case State.move:
                    if (IsMoveCar) {
                        ScrollController.FollowGameObject(_car.gameObject.transform.position);
                        // Checking the current scale avoids starting a new tween every frame once
                        // the target scale is reached.
                        if (_track.RelativePosition > StartScale && _track.RelativePosition < EndScale && _car.transform.localScale != ScaleCar) {
                            _car.transform.DOScale(ScaleCar, 0.3f);
                        }
                        else if((_track.RelativePosition < StartScale || _track.RelativePosition > EndScale) && _car.transform.localScale != Vector3.one) {
                            _car.transform.DOScale(Vector3.one, 0.3f);
                        }
                    }
                    else {
                        _state = State.end;
                    }
                    break;
                case State.end:
                    // Waits for the scroll controller's default move to finish before the car is
                    // reset and input comes back.
                    if (ScrollController.MovedToPosition()) {
                        _state = State.none;
                        _car.GetComponentInChildren<EngineSound>().Stop();
                        ScrollController.Unfocus();
                        DestroyCar();
                        TouchController.EnableTouch(true);
                    }
                    break;
            }
        }

        private void DestroyCar() {
            List<SlotDropDetector> slots = new List<SlotDropDetector>();
            _car.GetComponentsInChildren<SlotDropDetector>(slots);
            // Keeps slots whose names contain "Chassis_" or "ward". The random pick below expects
            // at least one match.
            slots = slots.FindAll(slot => slot.name.Contains("Chassis_") || slot.name.Contains("ward"));
            int r = Random.Range(0, slots.Count);
            // The part is read first, so it is still held after Reject and the callback run.
            var target = slots[r].AttachedMovableObject.gameObject;
            slots[r].Reject();
            slots[r].RejectedCallback();
            // The removed part goes under a free transform from the IFreeSpace child found in
            // Awake.
            target.transform.parent = _freeSpace.GetFreeTransform();
            target.transform.localPosition = Vector3.zero;
        }

       #endregion
        }
    }
