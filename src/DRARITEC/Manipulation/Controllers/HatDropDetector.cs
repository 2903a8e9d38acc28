/*
 * Hat slot on a character that also switches a set of ear objects: the ears hide while the hat
 * held here is flagged IsHide, and they come back on Reject. Its saved state records the hat's
 * GUID and the current scene. ManualStart uses a restored GUID to find the hat, force it back into
 * the slot and set the parent character's IsAddPanel. The State setter must run before
 * ManualStart, or there is no GUID to restore from.
 */
using UnityEngine;
using System;
using DRARITEC.Spawn;
using DRARITEC.State;
using DRARITEC.Manipulation.Drop;

namespace DRARITEC.Manipulation.Controllers
{
	public class HatDropDetector : SlotDropDetector
	{
		/// <summary>
		/// Ear objects switched off while a hat with IsHide sits here; Reject turns them all back
		/// on.
		/// </summary>
		[SerializeField]
		private GameObject[] _ears;

		private string _sceneHat;

		public HatDropDetector()
			: base()
		{
			_acceptedFlags = Config.ItemType.Hat;
		}

		public HatMovableObject PrevHat { get; set; }

		public string PrevHatGuid { get; private set; }

		public override ObjectState State
		{
			get
			{
				// The hat keys are written only when PrevHat is set, and the setter reads SceneHat
				// only when PrevHat is present.
				ObjectState state = base.State;
				if (PrevHat)
				{
					state.Add("PrevHat", PrevHat.UniqueId.Guid);
					state.Add("SceneHat", SceneController.CurrentScene);
				}
				return state;
			}
			set
			{
				base.State = value;
				if (value.ContainsKey("PrevHat"))
				{
					PrevHatGuid = (string)value["PrevHat"];
					_sceneHat = (string)value["SceneHat"];
				}
			}
		}

		protected override void Start()
		{
			base.Start();
			if (!AttachedMovableObject)
			{
				return;
			}
			var hat = AttachedMovableObject as HatMovableObject;
			foreach (var ear in _ears)
			{
				ear.SetActive(!hat.IsHide);
			}
		}

		public override void ManualStart()
		{
			base.ManualStart();
			if (string.IsNullOrEmpty(PrevHatGuid) == false)
			{
				HatMovableObject hat = (HatMovableObject)ObjectIndexer.GetMovableObjectById(PrevHatGuid);
				if (hat)
				{
					hat.transform.parent = this.transform;
					hat.LasSlot = this;
					// Reject runs first, so the ears are reset before the restored hat is
					// force-attached with physics off.
					Reject();
					ForceAccept(hat);
					hat.EnablePhysics(false);
					if(_slotAcceptor != null)
					{
						_slotAcceptor.OnForceAccept(hat, this);
					}
					ForceAccepted(this, hat);
					CharacterMovableObject character = this.GetComponentInParent<CharacterMovableObject>();
					character.IsAddPanel = true;
				}
			}
		}

		private void EnableHat(MovableObject mo, bool isEnable)
		{
			mo.Graphics.GameObject.SetActive(isEnable);
			mo.Collision.GameObject.SetActive(isEnable);
		}

		public override SlotAcceptResult Accept(MovableObject otherObject, out Vector3 resultPos, AcceptInfo info)
		{
			resultPos = otherObject.LastStablePos;

			var hat = otherObject as HatMovableObject;

			if (hat == null || !CanAccept(otherObject))
			{
				return SlotAcceptResult.DontAccept;
			}

			var result = base.Accept(otherObject, out resultPos, info);

			if (result != SlotAcceptResult.Accept)
			{
				return result;
			}

			if (_ears.Length > 0)
			{
				foreach (var ear in _ears)
				{
					ear.SetActive(!hat.IsHide);
				}
			}

			return result;
		}

		public override void Reject()
		{
			base.Reject();
			if (_ears.Length > 0)
			{
				foreach (var ear in _ears)
				{
					ear.SetActive(true);
				}
			}
		}
	}
}
