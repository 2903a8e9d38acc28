/*
 * Slot for feeding. An empty liquid container is refused outright. An edible item that passes
 * CanAccept is consumed: effects show at the mouth, and FakeAccept is returned so the item is not
 * attached. Anything else goes through the consume-slot base. When that base refuses a point drop,
 * the item is watched until its drag ends, and OnRefuse is raised if it lands nowhere or on a
 * surface.
 */
using System;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Interfaces;
using DRARITEC.Manipulation.StatesContainers;
using DRARITEC.Unity;
using UnityEngine;

namespace DRARITEC.Manipulation.Drop
{
    public class MouthSlotDropDetector : ConsumeSlotDropDetector
    {
        /// <summary>
        /// Raised with the refused object when a watched drop ends with no target or on a surface.
        /// </summary>
        public Action<MovableObject> OnRefuse;

        public override SlotAcceptResult Accept(MovableObject otherObject, out Vector3 resultPos, AcceptInfo info)
        {
            // Default result: the object goes back to where it last rested.
            resultPos = otherObject.LastStablePos;

            var eatable = otherObject.GetComponentInChildren<IEatable>();

            var liqContainer = otherObject.GetComponentInChildren<LiquidContainer>();

            // Checked before edibility, so an empty container is refused even if it also carries
            // IEatable.
            if (liqContainer != null && liqContainer.IsEmpty)
                return SlotAcceptResult.DontAccept;

            if (eatable != null && CanAccept(otherObject))
            {
                FinishConsume(otherObject);
                eatable.OnEat();
                this.ShowEffects(_destructionEffectPrefab, _effectPivot);
                resultPos = transform.position;
                OnAccepted(this, otherObject);
                // The item ends at the slot's position but is not attached here.
                return SlotAcceptResult.FakeAccept;
            }
            var result = base.Accept(otherObject, out resultPos, info);

            // Watches only point drops that the base refused while accepting is enabled; objects
            // whose name contains "Flower" are never watched.
            if (_acceptEnabled && result == SlotAcceptResult.DontAccept && info.AcceptType == AcceptType.AcceptByPoint && !otherObject.name.Contains("Flower"))
            {
                otherObject.OnDragFinishedCallback += RefuseCandidateDragFinished;
            }
            return result;
        }

	    private void RefuseCandidateDragFinished(MovableObject mo, DropInfo dropInfo)
	    {
		    // One-shot: unsubscribes on the first drag finish, whatever the drop type.
		    mo.OnDragFinishedCallback -= RefuseCandidateDragFinished;
			if (OnRefuse != null && (dropInfo.Type == DropType.NotFound || dropInfo.Type == DropType.Surface))
			{
				OnRefuse.Invoke(mo);
			}
		}
    }
}
