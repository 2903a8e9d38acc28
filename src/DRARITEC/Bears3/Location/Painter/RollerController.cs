/*
 * A paint roller that picks up colour. When an object with a ColorsController is dropped into its
 * slot, the roller switches its state container to "WithColor" and takes that colour. IsColored
 * follows the container whenever the state changes.
 */
using DRARITEC.Manipulation;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.StatesContainers;
using QuabeVia.Manipulation;
using UnityEngine;

namespace DRARITEC.Bears3.Location.Painter {
    class RollerController : InteractiveObjectController, ISlotAcceptor {
        public bool IsColored {
            get; set;
        }
        public Color Color {
            get {
                return _colorContainer.Color;
            }
            set {
                _colorContainer.Color = value;
            }
        }

        [SerializeField]
        private StatesContainer _stateContainer;
        [SerializeField]
        private ColorContainer _colorContainer;

        public override void Awake() {
            base.Awake();
            _stateContainer.StateChanged += StateContainerOnStateChanged;
        }

        private void StateContainerOnStateChanged() {
            // Any other state clears the flag.
            IsColored = _stateContainer.CurrentState == "WithColor";
        }

        public void ChangeColor(Color color) {
            if (_stateContainer.CurrentState != "WithColor") {
                _stateContainer.ChangeState("WithColor");
            }
            IsColored = true;
            // White replaces the colour instead of blending it. Blending with white would average
            // it, for example red plus white would give (1,0.5,0.5).
            if (color == Color.white) {
                _colorContainer.ApplyColor(color);
            }
            else {
                _colorContainer.ChangeColor(color);
            }
        }

        public SlotAcceptResult OnSlotAccept(MovableObject otherObject, SlotDropDetector slot) {
            ColorsController controller = otherObject.GetComponentInChildren<ColorsController>();
            if (controller) {
                ChangeColor(controller.Color);
            }
            // FakeAccept is returned whether or not a colour was found.
            return SlotAcceptResult.FakeAccept;
        }

        public void OnSlotRejected(MovableObject otherObject, SlotDropDetector slot) {
        }

        public void OnForceAccept(MovableObject otherObject, SlotDropDetector slot) {
        }
    }
}
