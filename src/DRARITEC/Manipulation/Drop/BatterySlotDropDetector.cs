/*
 * A slot that hides the attached object's graphics and collision GameObjects after a successful
 * base accept; nothing here shows them again.
 */
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using UnityEngine;

namespace DRARITEC.Manipulation.Drop
{
    public class BatterySlotDropDetector : SlotDropDetector
    {
        public override SlotAcceptResult Accept(MovableObject otherObject, out Vector3 resultPos, AcceptInfo info)
        {
            // The lines below read AttachedMovableObject, so they rely on the base accept having
            // set it whenever it returns Accept.
            SlotAcceptResult res = base.Accept(otherObject, out resultPos, info);

            if (res == SlotAcceptResult.Accept)
            {
                AttachedMovableObject.Graphics.GameObject.SetActive(false);
                AttachedMovableObject.Collision.GameObject.SetActive(false);
            }

            return res;
        }
    }
}
