/*
 * Paint source for rollers. On Awake it caches the color component of its parent MovableObject. A
 * dropped object holding a RollerController takes that color and returns FakeAccept, staying where
 * it is. Characters are refused. Any other object goes through the base Accept.
 */
using DRARITEC.Bears3.Location.Painter;
using DRARITEC.Manipulation.Controllers;
using UnityEngine;

namespace DRARITEC.Manipulation.Drop
{
    class RollerDropDetector : InteractiveDropObject, IDropDetector
    {       
        MovableObject _movableObject;
        /// <summary>
        /// Color source read from the parent MovableObject in Awake; it must be present before the
        /// first roller drop.
        /// </summary>
        private Bears3.Location.Painter.IColor color;
        public override void Awake()
        {
            base.Awake();
            _movableObject = GetComponentInParent<MovableObject>();
            color = _movableObject.GetComponentInChildren<Bears3.Location.Painter.IColor>();

        }

        public override bool CanAccept(MovableObject otherObject)
        {
            // Only objects with a RollerController somewhere in their children qualify.
            return otherObject.GetComponentInChildren<RollerController>() != null;
        }
      

        public override SlotAcceptResult Accept(MovableObject otherObject, out Vector3 resultPos, AcceptInfo info)
        {
            var rollerCtrl = otherObject.GetComponentInChildren<RollerController>();

            if (rollerCtrl != null)
            {
                rollerCtrl.ChangeColor(color.Color);
                // The roller stays at its current position and is not attached.
                resultPos = otherObject.transform.position;
                return SlotAcceptResult.FakeAccept;
            }

            if (otherObject is CharacterMovableObject)
            {
                // Characters are refused at their current position rather than their last stable
                // one.
                resultPos = otherObject.transform.position;
                return SlotAcceptResult.DontAccept;
            }

            // Maps base refusal to FakeAccept. Traced: such an object has no RollerController, so
            // the overridden CanAccept fails, the base returns DontAccept with the object's last
            // stable position, and the result here is FakeAccept.
            return base.Accept(otherObject, out resultPos, info) == SlotAcceptResult.DontAccept ? 
                SlotAcceptResult.FakeAccept : SlotAcceptResult.Accept;
        }

        public void Reject()
        {

        }
    }
}
