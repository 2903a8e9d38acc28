/*
 * At start, the hint shows while the child battery slot is empty. It hides as soon as that slot
 * accepts something. It also hides at once when no battery slot is found or the slot is already
 * filled, and then no listener is added.
 */
using DRARITEC.Hint;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using UnityEngine;

namespace DRARITEC.Bears3.Location {
    public class Asteroids : MonoBehaviour {
        [SerializeField]
        private StaticHint _staticHint;

        private void Start() {
            BatterySlotDropDetector slot = GetComponentInChildren<BatterySlotDropDetector>();

            if (slot && !slot.AttachedMovableObject) {
                _staticHint.ShowHint(0);
            }
            else {
                _staticHint.HideHint();
                return;
            }
            slot.Accepted += (InteractiveDropObject drop, MovableObject mo) => {
                _staticHint.HideHint();
            };
        }
    }
}
