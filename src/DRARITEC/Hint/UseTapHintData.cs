/*
 * Marks a hint satisfied when a static object or door whose name contains TapObject is tapped or
 * opened. Setting Owner gathers matching StaticObjects and OpenCloseControllers under StaticRoot
 * and subscribes to their click and open events. A tap satisfies the hint directly, while an open
 * counts only if the door reports IsOpened. Satisfaction unsubscribes every handler and then calls
 * OnSatisfied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Hint;
using DRARITEC.Manipulation.Controllers;
using Object = System.Object;
using StaticObject = DRARITEC.Manipulation.Controllers.StaticObject;

namespace DRARITEC.Hint
{
	public class UseTapHintData : RandomHintData
	{
		public string TapObject;

		private List<StaticObject> _tapObjects;
		private List<OpenCloseController> _openDoors;
        
        public UseTapHintData(RandomHintData hintData) : base(hintData)
		{
		}

		public UseTapHintData()
		{
		}
		
		public override CharacterMovableObject Owner
		{
			get { return base.Owner; }
			set
			{
				base.Owner = value;
				if (HintManager.StaticRoot == null) return;
				StaticObject[] allStaticObjects = HintManager.StaticRoot.GetComponentsInChildren<StaticObject>();
				_tapObjects = allStaticObjects.Where(s => s.name.Contains(TapObject)).ToList();
				foreach (var tapObject in _tapObjects)
				{	
					// A "DoorCapsule" tap object counts as done when the "team" purchase is found.
					// The early return skips later subscriptions and leaves _openDoors unset.
					if (tapObject.name.Contains("DoorCapsule") && HintManager.Instance.IsPurchasing("team") )
					{
						IsSatisfied = true;
						return;
					}
					tapObject.OnClick += OnClick;
				}

				OpenCloseController[] openCloseObjects = HintManager.StaticRoot.GetComponentsInChildren<OpenCloseController>();
				_openDoors = openCloseObjects.Where(d => d.name.Contains(TapObject)).ToList();
				foreach (var door in _openDoors)
				{
					door.OnOpen += OnOpen;
				}
			}
		}

		private void OnClick(string tapObject)
		{
			// The clicked object's name contains TapObject, as the subscription picks them.
			if (tapObject.Contains(TapObject))
			{
				CheckForSatisfaction(null);
			}
		}

		private void OnOpen(OpenCloseController controller)
		{
			if (controller.name.Contains(TapObject))
			{
				CheckForSatisfaction(controller);
			}
		}

		private void CheckForSatisfaction(OpenCloseController door)
		{
			// A null door (from a tap) skips the open check; a door event counts only once the
			// door is fully open.
			if (door && !door.IsOpened)
			{
				return;
			}
			foreach (var tapObject in _tapObjects)
			{
				tapObject.OnClick -= OnClick;
			}
			foreach (var openDoor in _openDoors)
			{
				openDoor.OnOpen -= OnOpen;
			}
			OnSatisfied();
		}
	}
}
