/*
 * Copy slot; its Reject is forwarded to the owning clone slot.
 */
using UnityEngine;

namespace DRARITEC.Manipulation.Drop
{
	public class CloneDropDetector : CloneSlotDropDetector
	{
		[SerializeField]
		private CloneSlotDropDetector _parent;

		public override void Reject()
		{
			_parent.Reject();
		}
	}
}
