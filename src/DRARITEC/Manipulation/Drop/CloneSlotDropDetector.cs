/*
 * Slot that mirrors its object into copy slots. Accepting spawns one copy per slot, by the
 * object's name, and hides the original. Reject destroys the copies and shows the original again.
 * If a copy was being dragged, Reject hands that pointer to the original so the drag goes on with
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DRARITEC.Spawn;
using DG.Tweening;

namespace DRARITEC.Manipulation.Drop
{
	public class CloneSlotDropDetector : SlotDropDetector
	{
		[SerializeField]
		private List<CloneDropDetector> _slots;

		/// <summary>
		/// The real object behind the copies; Reject and drag events are routed to it.
		/// </summary>
		private Controllers.MovableObject _otherObject;

		protected override void Start()
		{
			base.Start();
			// With no copy slots the preset object stays visible; it is still the original Reject shows.
			_otherObject = AttachedMovableObject;
			if (AttachedMovableObject && _slots.Count > 0)
			{
				AttachedMovableObject.SetVisible(false);
			}
		}

		public override SlotAcceptResult Accept(Controllers.MovableObject otherObject, out Vector3 resultPos, AcceptInfo info)
		{
			var result = base.Accept(otherObject, out resultPos, info);
			if (result != SlotAcceptResult.Accept)
			{
				return result;
			}
			_otherObject = otherObject;

			foreach (var slot in _slots)
			{
				var movableObject = MovableObjectSpawner.Spawn(_otherObject.name, Vector3.zero, Ease.OutQuint, PhysicsSpawnState.DisableOnFinish);
				movableObject.transform.SetParent(slot.transform);

				slot.AttachedMovableObject = movableObject;
				slot.AttachedMovableObject.IsAttached = true;
				slot.AcceptCallback();
				// Overwritten for each slot, so the last copy's handle position is returned.
				resultPos = movableObject.HandleProvider.CheckSlotForHandle(slot);
			}

			AcceptCallback();
			otherObject.SetVisible(false);

			return SlotAcceptResult.Accept;
		}

		public override void Reject()
		{
			_otherObject.SetVisible(true);

			base.Reject();
			PointerEventData pointerData = null;

			// Keeps the pointer data of the last copy found being held.
			foreach (var slot in _slots)
			{
				if (slot.AttachedMovableObject)
				{
					if (slot.AttachedMovableObject.PointerEventData != null)
					{
						pointerData = slot.AttachedMovableObject.PointerEventData;
					}

					slot.DestroyAttachedObject();
					slot.RejectedCallback();
				}
			}

			RejectedCallback();

			if (pointerData == null)
			{
				return;
			}
			_otherObject.OnPointerDownStart(pointerData);
			_otherObject.OnBeginDrag(_otherObject.PointerEventData);
		}

		/// <summary>
		/// Ignores obj and reports the original, since the copies stand in for it.
		/// </summary>
		protected override void OtherObjectOnDragStarted(Controllers.MovableObject obj)
		{
			base.OtherObjectOnDragStarted(_otherObject);
		}
	}
}
