/*
 * Seat-like slot that takes characters and poses them. On accept it sets the character's hand-less
 * animation controller to the configured body state. In lying or in-car states it also hides
 * whatever the character holds and blocks its empty hand slots, and lying states block its mouth
 * slot too. Reject undoes this before the base release.
 */
using UnityEngine;

namespace DRARITEC.Manipulation.Drop
{
	public class CharacterSlotDropDetector : SlotDropDetector, IAttachments
	{
		/// <summary>
		/// Pose applied to accepted characters; ChangeState overwrites it, which affects later
		/// accepts and the mouth-slot restore in Reject.
		/// </summary>
		[SerializeField]
		protected Animation.CharacterBodyState _state = Animation.CharacterBodyState.Sit;

		public CharacterSlotDropDetector()
			: base()
		{
			_acceptedFlags = Config.ItemType.Character;
		}

		protected override void Start()
		{
			base.Start();
			if (AttachedMovableObject)
			{
				HideObjectHandSlot(AttachedMovableObject);
			}
		}

		protected override void InnerAccept(Controllers.MovableObject otherObject)
		{
			base.InnerAccept(otherObject);
			var animationController = otherObject.GetComponentInChildren<Animation.HandLessCharAnimationController>();
			if (animationController != null)
			{
				animationController.SetBodyState(_state);
			}
		}

		/// <summary>
		/// Parses by enum member name, case-sensitive; an unknown name makes Enum.Parse throw and
		/// leaves _state unchanged.
		/// </summary>
		public void ChangeState(string state)
		{
			_state = (Animation.CharacterBodyState)System.Enum.Parse(typeof(Animation.CharacterBodyState), state);
		}

		public override SlotAcceptResult Accept(Controllers.MovableObject otherObject, out Vector3 resultPos, AcceptInfo info)
		{
			var result = base.Accept(otherObject, out resultPos, info);
			if (result == SlotAcceptResult.Accept)
			{
				HideObjectHandSlot(otherObject);
			}

			return result;
		}

		/// <summary>
		/// Sit and any state not listed leave the character untouched; hands holding an object keep
		/// it but make it invisible and non-colliding, while empty hands stop accepting.
		/// </summary>
		private void HideObjectHandSlot(Controllers.MovableObject otherObject)
		{
			if (_state == Animation.CharacterBodyState.LieOnBack
				|| _state == Animation.CharacterBodyState.LieLeft
				|| _state == Animation.CharacterBodyState.LieRight
				|| _state == Animation.CharacterBodyState.SitInCar)
			{
				var detectors = otherObject.GetComponentsInChildren<HandSlotDropDetector>();
				foreach (var d in detectors)
				{
					if (d.AttachedMovableObject)
					{
						d.AttachedMovableObject.Graphics.GameObject.SetActive(false);
						d.AttachedMovableObject.Collision.GameObject.SetActive(false);
					}
					else
					{
						d.AcceptEnabled = false;
					}
				}

				if (_state == Animation.CharacterBodyState.LieOnBack
					|| _state == Animation.CharacterBodyState.LieLeft
					|| _state == Animation.CharacterBodyState.LieRight)
				{
					otherObject.GetComponentInChildren<MouthSlotDropDetector>().AcceptEnabled = false;
				}
			}
		}

		public override void Reject()
		{
			// Restores every hand slot whatever _state is; it runs before base.Reject while
			// AttachedMovableObject is read, and expects a character to be attached.
			var detectors = AttachedMovableObject.GetComponentsInChildren<HandSlotDropDetector>();
			foreach (var d in detectors)
			{
				if (d.AttachedMovableObject)
				{
					d.AttachedMovableObject.Graphics.GameObject.SetActive(true);
					d.AttachedMovableObject.Collision.GameObject.SetActive(true);
				}
				else
				{
					d.AcceptEnabled = true;
				}
			}

			if (_state == Animation.CharacterBodyState.LieOnBack
					|| _state == Animation.CharacterBodyState.LieLeft
					|| _state == Animation.CharacterBodyState.LieRight)
			{
				AttachedMovableObject.GetComponentInChildren<MouthSlotDropDetector>().AcceptEnabled = true;
			}

			base.Reject();
		}

		/// <summary>
		/// Always a one-element list holding whatever AttachedMovableObject is, even when the slot
		/// is empty.
		/// </summary>
		public System.Collections.Generic.List<Controllers.MovableObject> GetAttachedMovableObjects()
		{
			return new System.Collections.Generic.List<Controllers.MovableObject>{ AttachedMovableObject };
		}
	}
}
