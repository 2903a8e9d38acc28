/*
 * Trash slot: objects it accepts are destroyed at once and announced through
 * OnGarbageSlotAcceptCallback. Objects it refuses may still be emptied, which clears matching
 * states containers and destroys accepted-type items held in their slots, and then returns
 * FakeAccept. Anything whose slot holds a character is refused outright.
 */
using UnityEngine;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.StatesContainers;
using DRARITEC.Config;

namespace DRARITEC.Manipulation.Drop
{
	public class GarbageSlotDropDetector : SlotDropDetector
	{
		[SerializeField, EnumFlag("Accepted Containers")]
		protected StatesContainerType _acceptedContainers = StatesContainerType.CanBeClear;

		public event System.Action OnGarbageSlotAcceptCallback;

		private SlotDropDetector _objectSlot;

		public StatesContainerType AcceptingContainers
		{
			get
			{
				return _acceptedContainers;
			}
		}

		public override SlotAcceptResult Accept(MovableObject otherObject, out Vector3 resultPos, AcceptInfo info)
		{
			// GetComponentInChildren also finds a slot on the dropped object itself; only the
			// first one found is checked.
			_objectSlot = otherObject.GetComponentInChildren<SlotDropDetector>();
			if (_objectSlot != null && _objectSlot.CharacterIn)
			{
				resultPos = otherObject.transform.position;
				return SlotAcceptResult.DontAccept;
			}

			var result = base.Accept(otherObject, out resultPos, info);
			if (result == SlotAcceptResult.Accept)
			{
				Clear();
				if (OnGarbageSlotAcceptCallback != null)
				{
					OnGarbageSlotAcceptCallback();
				}
			}
			else
			{
				// Characters are never emptied; their refusal is returned unchanged.
				if (otherObject is CharacterMovableObject)
				{
					return result;
				}

				if (!ClearIn(otherObject))
				{
					return result;
				}

				resultPos = otherObject.transform.position;
				// Reports the object's current position as the result position.
				return SlotAcceptResult.FakeAccept;
			}

			return result;
		}

		void Clear()
		{
			this.DestroyAttachedObject();
		}

		bool ClearIn(MovableObject otherObject)
		{
			ClearContainers(otherObject);
			var slotDetectors = otherObject.GetComponentsInChildren<SlotDropDetector>();
			var cleared = false;
			foreach(var detector in slotDetectors)
			{
				if (detector.AttachedMovableObject == null || detector.CharacterIn || !ItemTypeHelper.HasAnyFlag(_acceptedFlags, detector.AttachedMovableObject.ItemCurrentFlags))
				{
					continue;
				}
				detector.DestroyAttachedObject();
				cleared = true;
			}
			// Only destroyed slot contents count; clearing containers alone still returns false.
			if (cleared)
			{
				return true;
			}

			return false;
		}

		void ClearContainers(MovableObject otherObject)
		{
			var containers = otherObject.GetComponentsInChildren<StatesContainer>();
			foreach (var container in containers)
			{
				// The container type must equal the whole mask exactly, not just share a flag, and
				// the container must hold some state.
				if (container.ContainerType != _acceptedContainers || !container.IsAnyState)
				{
					continue;
				}

				container.ClearState();
				if (OnGarbageSlotAcceptCallback != null)
				{
					OnGarbageSlotAcceptCallback();
				}
			}
		}
	}
}
