/*
 * Controls an ice block that stays in place until broken. A broken flag is read from the
 * animator's current state, saved and restored, and pushed into the ice animator. It also turns
 * off the collider that locks the sword once the ice is broken.
 */
using DRARITEC.Animation;
using DRARITEC.State;
using UnityEngine;

namespace DRARITEC {
    public class Icecold : BaseAnimationController, IStateSerializable {
        
        [SerializeField]
        private UniqueId _uniqueId;
        private ObjectState _state;

        [SerializeField]
        private Animator _iceAnimator;
        [SerializeField]
        private BoxCollider _lockSword;
        private bool _isBrokenIce;

        #region IStateSerializable Interface

        public UniqueId UniqueId {
            get { return _uniqueId; }
            set { _uniqueId = value; }
        }

        public ObjectState State {
            get {
                var state = new ObjectState();
                state.Add("IsBrokenIce", _isBrokenIce);
                return state;
            }
            set { _isBrokenIce = (bool)value["IsBrokenIce"]; }
        }

        #endregion

        #region Unity Methods

        private void Start() {
            _iceAnimator.SetBool("IsBroken", _isBrokenIce);
            // The collider stays enabled, keeping the sword locked, until the ice is broken.
            _lockSword.enabled = !_isBrokenIce;
        }

        #endregion

        #region Public Methods

        public void BrokenIce() {
            // Example: while layer 0 is in "Icecold_3", the ice counts as broken and the collider
            // turns off; in any other state it turns back on.
            _isBrokenIce = _iceAnimator.GetCurrentAnimatorStateInfo(0).IsName("Icecold_3") || _iceAnimator.GetCurrentAnimatorStateInfo(0).IsName("Icecold-Animation");
            _lockSword.enabled = !_isBrokenIce;
        }
        #endregion
    }
}
