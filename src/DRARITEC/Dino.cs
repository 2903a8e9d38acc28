/*
 * Dinosaur animation controller that turns its mouth slot's events into handler flags. A consumed
 * object triggers a good eat unless it is named "Saucepan", and a refusal triggers refuse. It also
 * tracks whether its egg is broken, saves and restores that flag, and reports it as hint
 * completion.
 */
using DRARITEC.Animation;
using DRARITEC.Hint;
using DRARITEC.State;
using UnityEngine;

namespace DRARITEC {
    public class Dino : BaseAnimationController, IStateSerializable, IHintComplete {
        [SerializeField]
        private Manipulation.Drop.MouthSlotDropDetector _mouth;
        [SerializeField]
        private Animator _eggAnimator;
        private bool _isBrokenEgg;
        public bool IsBrokenEgg {
            get { return _isBrokenEgg; }
        }

        #region IStateSerializable Interface

        [SerializeField]
        private UniqueId _uniqueId;
        private ObjectState _state;

        public UniqueId UniqueId {
            get { return _uniqueId; }
            set { _uniqueId = value; }
        }

        public ObjectState State {
            get {
                var state = new ObjectState();
                state.Add("IsBrokenEgg", _isBrokenEgg);
                return state;
            }
            set { _isBrokenEgg = (bool)value["IsBrokenEgg"]; }
        }

        #endregion

        #region Unity Methods

        public override void Awake() {
            base.Awake();
            // Without a mouth, the error is logged and no events are subscribed; base Awake has
            // already run.
            if (_mouth == null) {
                Debug.LogError("Mouth is not set in " + name + "!");
                return;
            }
            _mouth.OnConsumed += OnMouthConsumed;
            // The lambda drops the refused object, since Refuse needs no argument.
            _mouth.OnRefuse += o => Refuse();
        }

        private void Start() {
            // Restored state only reaches the animator if the State setter ran before Start.
            _eggAnimator.SetBool("IsBroken", _isBrokenEgg);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Samples the current state of layer 0. The flag is true only while the egg is in one of
        /// the two named states, so a later call from any other state sets it back to false.
        /// </summary>
        public void BrokenEgg() {
            _isBrokenEgg = _eggAnimator.GetCurrentAnimatorStateInfo(0).IsName("EggShell_3") ||
                           _eggAnimator.GetCurrentAnimatorStateInfo(0).IsName("EggShell");
        }

        public bool IsHintComplete() {
            return _isBrokenEgg;
        }

        #endregion
        
        private void OnMouthConsumed(Manipulation.Controllers.MovableObject mo) {
            // Exact name match: only an object named "Saucepan" counts as bad food.
            Eat(mo.name != "Saucepan");
        }

        private void Eat(bool yami) {
            Handler["Eat"] = true;
            // Both result flags are cleared before one is set, so only one of GoodEat and BadEat
            // is true. Example: a Saucepan leaves BadEat true and GoodEat false.
            ClearEatState();
            if (yami) {
                Handler["GoodEat"] = true;
            }
            else {
                Handler["BadEat"] = true;
            }
        }

        private void Refuse() {
            Handler["Refuse"] = true;
            // Clearing both results after a refusal stops an earlier eat result from playing
            // again.
            ClearEatState();
        }

        private void ClearEatState() {
            Handler["GoodEat"] = false;
            Handler["BadEat"] = false;
        }
    }
}
