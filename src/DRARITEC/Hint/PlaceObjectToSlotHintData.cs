/*
 * Marks the hint satisfied once an object is placed into a matching slot or hint collider. Setting
 * Owner splits the comma lists and gathers SlotDropDetectors whose names contain a pattern. These
 * come from StaticRoot, or from the owner itself when IsCharSlot is set. It also gathers matching
 * HintColliders across the scene. Anything already occupied or already containing the owner
 * satisfies the hint at once; otherwise handlers are subscribed, and the first accepted matching
 * object unsubscribes its group and calls OnSatisfied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Hint;
using DRARITEC.Manipulation.Drop;
using UnityEngine;

namespace DRARITEC.Hint
{
	public class PlaceObjectToSlotHintData : RandomHintData
	{
		public string ObjectName;

		private string[] _objectsName;
		public string SlotNamePattern;

		private string[] _slotsNamePatterm;

		/// <summary>
		/// Является ли слот дочерним у персонажа
		/// </summary>
		public bool IsCharSlot;
		
		private List<SlotDropDetector> _slots = new List<SlotDropDetector>();
		private List<HintCollider> _hintColliders = new List<HintCollider>();

		public PlaceObjectToSlotHintData()
		{
		}

		public PlaceObjectToSlotHintData(RandomHintData hintData)
			: base(hintData)
		{
		}

		public override Manipulation.Controllers.CharacterMovableObject Owner
		{
			get { return base.Owner; }
			set
			{
				base.Owner = value;
				// Without StaticRoot nothing is split or subscribed.
				if (HintManager.StaticRoot == null) return;

				if (!string.IsNullOrEmpty(SlotNamePattern))
				{
					_slotsNamePatterm = SlotNamePattern.Split(',');
				}
				else
				{
					_slotsNamePatterm = new string[0];
				}
				
				if (!string.IsNullOrEmpty(ObjectName))
				{
					_objectsName = ObjectName.Split(',');
				}
				else
				{
					_objectsName = new string[0];
				}

				SlotDropDetector[] slots;
				if (!IsCharSlot)
				{
					slots = HintManager.StaticRoot.GetComponentsInChildren<SlotDropDetector>();
				}
				else
				{
					slots = Owner.GetComponentsInChildren<SlotDropDetector>();
				}

				// Patterns match by substring: "Shelf" picks slots such as "Shelf_01".
				_slots = slots.Where(s => _slotsNamePatterm.Any(slot => s.name.Contains(slot))).ToList();
				foreach (var slot in _slots)
				{
					if (slot.AttachedMovableObject)
					{
						// An attached object counts if its name contains the owner's name or
						// equals an ObjectName entry exactly.
						if (slot.AttachedMovableObject.name.Contains(Owner.name) ||
						 _objectsName.Contains(slot.AttachedMovableObject.name))
						{
							// The early return skips subscribing the remaining slots and all hint
							// colliders.
							IsSatisfied = true;
							return;
						}
					}
					slot.Accepted += DropDetectorOnAccepted;
				}

				HintCollider[] allHintColliders = UnityEngine.Object.FindObjectsOfType<HintCollider>();
				_hintColliders = allHintColliders.Where(s => _slotsNamePatterm.Any(slot => s.name.Contains(slot))).ToList();
				foreach (var hintCollider in _hintColliders)
				{
					// An owner already inside a collider's bounds counts as placed.
					if (hintCollider.IsContainsBound(Owner.transform.position))
					{
						IsSatisfied = true;
						return;
					}
					hintCollider.EnableCollider(Owner);
					hintCollider.Accepted += HintColliderOnAccepted;
				}
			}
		}

		private void DropDetectorOnAccepted(InteractiveDropObject owner,
			Manipulation.Controllers.MovableObject acceptedObject)
		{
			if (!string.IsNullOrEmpty(ObjectName))
			{
				// An empty ObjectName accepts any object; otherwise the accepted name must contain
				// one entry.
				if (!_objectsName.Any(obj => acceptedObject.name.Contains(obj))) return;
			}
			
			foreach (var slot in _slots)
			{
				slot.Accepted -= DropDetectorOnAccepted;
			}
			OnSatisfied();
		}

		private void HintColliderOnAccepted(Manipulation.Controllers.MovableObject acceptedObject)
		{
			if (!string.IsNullOrEmpty(ObjectName))
			{
				if (!_objectsName.Any(obj => acceptedObject.name.Contains(obj))) return;
			}
			
			// Only the hint colliders are released here; slot handlers stay attached.
			foreach (var hintCollider in _hintColliders)
			{
				hintCollider.DisableCollider();
				hintCollider.Accepted -= HintColliderOnAccepted;
			}
			OnSatisfied();
		}
	}
}
