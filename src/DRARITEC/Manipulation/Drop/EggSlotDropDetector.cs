/*
 * Slot that raises EggSlotReject for any subscriber after each base rejection completes.
 */
using UnityEngine;

namespace DRARITEC.Manipulation.Drop
{
	internal class EggSlotDropDetector : SlotDropDetector
	{
		public event System.Action EggSlotReject;

		public override void Reject()
		{
			base.Reject();
			if (EggSlotReject != null)
			{
				EggSlotReject();
			}
		}
	}
}
