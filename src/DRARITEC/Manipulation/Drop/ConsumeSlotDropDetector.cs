/*
 * Slot that uses up what is dropped on it. Accept fires ConsumeAccept and waits for the next
 * zoom-out to finish. Then, unless controlConsume is set, Consume asks the parent's
 * IConsumeDecision and runs ConsumeProcess. ConsumeProcess changes the object's state, keeps it,
 * replaces it with an interaction result or destroys it, keyed by _interactionObjectName.
 * OnConsumed then reports the original object.
 */
using System;
using DRARITEC.Audio;
using DRARITEC.Manipulation.Controllers;
using UnityEngine;
using DRARITEC.Manipulation.StatesContainers;
using DRARITEC.Config;
using UnityDI;
using DRARITEC.Extensions;
using DG.Tweening;

namespace DRARITEC.Manipulation.Drop
{
	public class ConsumeSlotDropDetector : SlotDropDetector
	{
		/// <summary>
		/// When true, zoom-out does not consume; the owner must call Consume itself.
		/// </summary>
		public bool controlConsume = false;
		public Action<MovableObject> OnConsumed;
		public Action<MovableObject> ConsumeAccept;

		[SerializeField]
		protected GameObject _interactionEffectPrefab;

		[SerializeField]
		protected GameObject _destructionEffectPrefab;

		[SerializeField]
		protected Transform _effectPivot;

		MovableObject _otherObject;
		[SerializeField]
		private string _interactionObjectName;

		/// <summary>
		/// Found on this object or a parent in Awake; when it is absent, every attached object is
		/// consumed.
		/// </summary>
		private IConsumeDecision _consumeDecision;

		public override void Awake()
		{
			base.Awake();
			_consumeDecision = GetComponentInParent<IConsumeDecision>();
		}

		protected override void Start()
		{
			base.Start();

			// An inspector name wins; otherwise this GameObject's name is used if it or a parent
			// has a MovableObject, and it stays empty if not.
			if (!string.IsNullOrEmpty(_interactionObjectName))
			{
				return;
			}

			var parentMovableObject = GetComponentInParent<MovableObject>();
			if (parentMovableObject != null)
			{
				_interactionObjectName = name;
			}
		}

		public override bool CanAccept(MovableObject otherObject)
		{
			// Refuses objects that carry a character anywhere in their hierarchy.
			return base.CanAccept(otherObject) && otherObject.GetComponentInChildren<CharacterMovableObject>() == null;
		}

		public override SlotAcceptResult Accept(MovableObject otherObject, out Vector3 resultPos, AcceptInfo info)
		{
			var result = base.Accept(otherObject, out resultPos, info);

			if (result != SlotAcceptResult.Accept)
			{
				return result;
			}

			if (ConsumeAccept != null)
			{
				ConsumeAccept(otherObject);
			}

			ZoomHelper.ZoomOutFinishedCallback += ZoomOutFinishedCallback;
			return result;
		}

		void ZoomOutFinishedCallback(MovableObject movableObject)
		{
			// Unsubscribes on the first zoom-out, so one accept consumes at most once.
			ZoomHelper.ZoomOutFinishedCallback -= ZoomOutFinishedCallback;
			if (!controlConsume)
			{
				Consume();
			}
		}

		public void Consume()
		{
			if (AttachedMovableObject == null)
			{
				return;
			}

			if (_consumeDecision != null && !_consumeDecision.NeedToConsume(this, AttachedMovableObject))
			{
				return;
			}

			ConsumeProcess();
		}

		protected virtual void ConsumeProcess()
		{
			var movableObject = AttachedMovableObject;
			var container = movableObject.GetComponent<StatesContainer>();
			if (container != null)
			{
				// The first state change whose From condition holds is applied and ends
				// processing, leaving the object in place.
				var stateChanges = movableObject.GetStateChangesWith(_interactionObjectName);
				foreach(var stateChange in stateChanges)
				{
					if (!container.CheckCondition(stateChange.From))
					{
						continue;
					}
					container.ChangeState(stateChange.To);
					stateChange.Sound.Play(transform);
					FinishConsume(movableObject);
					return;
				}
			}
			var interactionResult = movableObject.GetInteractionWith(_interactionObjectName);
			// A kept object only triggers OnConsumed; it is neither replaced nor destroyed.
			if ((interactionResult.KeepStatus & InteractionKeepStatus.Object) != 0)
			{
				FinishConsume(movableObject);
				return;
			}

			if (interactionResult.Interaction == InteractionType.MovableObject)
			{
				var mo = this.ChangeAttachedObject(_interactionEffectPrefab, interactionResult.Result, Ease.OutQuint);
				var containers = mo.GetComponentsInChildren<StatesContainer>();
				mo.DisableInteractiveObjects();
				containers.ChangeStateOnCreation(interactionResult, transform);
			}
			else
			{
				this.DestroyAttachedObject(_destructionEffectPrefab, _effectPivot);
			}

			FinishConsume(movableObject);
		}

		protected void FinishConsume(MovableObject mo)
		{
			if (OnConsumed != null)
			{
				OnConsumed(mo);
			}
		}
	}
}
