/*
 * A static surface painted by dropping a roller on it. Paint applies only when _paintedObject is
 * RollerPaint and the roller carries colour. The surface then moves to the "WithColor" state,
 * plays _soundPaint and copies the roller's colour unchanged.
 */
using DRARITEC.Bears3.Location.Painter;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.StatesContainers;
using QuabeVia.Manipulation;
using UnityEngine;
using DRARITEC.Audio;

namespace DRARITEC.Bears3.Location.Painter {
    public class StaticPaintedController : InteractiveObjectController, ISlotAcceptor {
        [SerializeField]
        private bool _isMixer;
        [SerializeField]
        private ColorContainer _colorContainer;
        [SerializeField]
        private bool _clearBySolvent;
        private InteractiveObjectController _staticObject;
        private StatesContainer _stateContainer;
        private bool _isColored;
        [SerializeField]
        private PaintedObjectEnum _paintedObject;
        [SerializeField]
        private string[] _cantPaintBy;
        [SerializeField]        
        private Sound _soundPaint = Sound.None;

        public override void Awake() {
            base.Awake();
            // The state container must sit on the same GameObject; Start and ChangeColor use it.
            _stateContainer = GetComponent<StatesContainer>();
        }

        protected override void Start() {
            base.Start();
            // The painted flag is restored from the state container.
            if (_stateContainer.CurrentState == "WithColor") {
                _isColored = true;
            }
        }

        void PlayColorSound() {
            _soundPaint.Play(gameObject.transform);
        }

        /// <summary>
        /// Switches the state only on the first paint; later paints leave the state as it is.
        /// </summary>
        void ChangeColor() {
            if (_stateContainer.CurrentState != "WithColor") {
                _stateContainer.ChangeState("WithColor");
                _isColored = true;
            }
        }

        public SlotAcceptResult OnSlotAccept(MovableObject otherObject, SlotDropDetector slot) {
            RollerController roller = otherObject.GetComponentInChildren<RollerController>();
            // Painting happens only when the surface is set to RollerPaint and the roller carries colour.
            if (roller != null && _paintedObject == PaintedObjectEnum.RollerPaint && roller.IsColored) {
                ChangeColor();
                PlayColorSound();
                // ApplyColor replaces the colour, so the last roller wins instead of mixing with
                // the earlier one.
                _colorContainer.ApplyColor(roller.Color);
            }
            // FakeAccept is returned on every drop, painted or not.
            return SlotAcceptResult.FakeAccept;
        }

        public void OnSlotRejected(MovableObject otherObject, SlotDropDetector slot) {
        }

        public void OnForceAccept(MovableObject otherObject, SlotDropDetector slot) {
        }
    }
}
