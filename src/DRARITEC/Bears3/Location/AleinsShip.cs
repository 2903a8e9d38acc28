/*
 * At start, when the wreck-body slot holds an object, the object in the asteroid slot is rejected
 * there and then accepted into the cosmo-asteroid slot by code, which moves it between the two
 * slots.
 */
using DRARITEC.Manipulation;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using UnityEngine;

namespace DRARITEC.Bears3.Location {
    public class AleinsShip : MonoBehaviour {
        [SerializeField]
        private SlotDropDetector _slotForWreckBody;
        [SerializeField]
        private SlotDropDetector _slotForAsteroid;
        [SerializeField]
        private SlotDropDetector _slotCosmoAsteroid;

        private void Start() {
            if (_slotForWreckBody.AttachedMovableObject) {
                MovableObject mo = _slotForAsteroid.AttachedMovableObject;
                _slotForAsteroid.Reject();
                Vector3 position = Vector3.zero;
                _slotCosmoAsteroid.Accept(mo, out position, new AcceptInfo() { AcceptType = AcceptType.CodeAccept });
            }
        }
    }
}
