/*
 * Drop target on a movable object that turns a drop of another object onto it into an interaction,
 * looked up by this object's name. CanAccept caches the other object and its InteractionResult and
 * checks the allowed states. Accept despawns whichever side is not kept, spawns the result objects
 * or applies a state change, and returns InteractionAccept. StateChange plays the effect and sound
 * and fires OnStateChangedCallback on the objects' interaction detectors.
 */
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Spawn;
using System;
using UnityEngine;
using DRARITEC.State;
using UnityDI;
using DRARITEC.Audio;
using DRARITEC.Extensions;
using DRARITEC.Config;
using DRARITEC.Manipulation.StatesContainers;
using DRARITEC.Generic.Extensions;
using DG.Tweening;

namespace DRARITEC.Manipulation.Drop
{
	public class InteractionDropDetector : InteractiveDropObject, IDropDetector
	{
		/// <summary>
		/// Invoked with the detector that ran the interaction, which can differ from the one that
		/// owns the event.
		/// </summary>
		public event Action<InteractionDropDetector> OnStateChangedCallback;

		[Dependency]
		public IItemsConfig ItemsConfig { private get; set; }

		[Dependency]
		public MovableObjectSpawner MovableObjectSpawner { private get; set; }

		private InteractionResult _interactionResult;
		private MovableObject _movableObject;
		private MovableObject _otherObject;

		/// <summary>
		/// Z spacing between multiple spawned results.
		/// </summary>
		private const float ZDelta = 0.25f;

		public MovableObject MovableObject
		{
			get
			{
				return _movableObject;
			}
		}

		public MovableObject OtherObjetc
		{
			get
			{
				return _otherObject;
			}
		}

		public override void Awake()
		{
			base.Awake();
			_movableObject = GetComponentInParent<MovableObject>();
		}

		public override void Reject()
		{
			base.Reject();
		}

		/// <summary>
		/// Side effect: stores otherObject and its interaction result, which StateChecker and
		/// StateChange read later.
		/// </summary>
		public override bool CanAccept(MovableObject otherObject)
		{
			if (_movableObject.IsAttached || _movableObject.InWater)
			{
				return false;
			}

			_otherObject = otherObject;
			_interactionResult = otherObject.GetInteractionWith(_movableObject.name);
			// A failed state check refuses only when some interaction exists; the final test then
			// requires a type other than None.
			if (!StateChecker() && _interactionResult != InteractionResult.NoInteraction)
			{
				return false;
			}

			if (_interactionResult.Interaction != InteractionType.None)
			{
				return true;
			}

			return false;
		}

		public override SlotAcceptResult Accept(MovableObject otherObject, out Vector3 resultPos, AcceptInfo info)
		{
			if (base.Accept(otherObject, out resultPos, info) == SlotAcceptResult.DontAccept)
			{
				return SlotAcceptResult.DontAccept;
			}

			// Looked up again here rather than taken from the result cached in CanAccept.
			var interactionResult = otherObject.GetInteractionWith(_movableObject.name);

			if ((interactionResult.KeepStatus & InteractionKeepStatus.Subject) == 0)
			{
				MovableObjectSpawner.Despawn(_movableObject);
			}

			if ((interactionResult.KeepStatus & InteractionKeepStatus.Object) == 0)
			{
				MovableObjectSpawner.Despawn(otherObject);
			}

			if (interactionResult.Interaction == InteractionType.MovableObject)
			{
				for (int i = 0; i < interactionResult.Quantity; i++)
				{
					// Results are centred on z: Quantity 3 gives offsets -0.25, 0 and 0.25, and
					// Quantity 1 gives 0.
					var quantityDelta = new Vector3(0, 0, -ZDelta * (interactionResult.Quantity - 1) / 2 + i * ZDelta);

					var resultName = interactionResult.Result;
					// Drops everything up to the first slash, so A/B becomes B and A/B/C becomes
					// B/C.
					if (resultName.Contains("/"))
					{
						resultName = resultName.Substring(resultName.IndexOf("/") + 1);
					}

					var go = MovableObjectSpawner.Spawn(resultName, _movableObject.transform.position + quantityDelta);

					if (!interactionResult.ObjectState.IsEmpty())
					{
						go.GetComponents<StatesContainer>().ChangeStateOnCreation(interactionResult, null);
					}

					var resultContainers = go.GetComponents<StatesContainer>();
					if (resultContainers != null)
					{
						resultContainers.CopyStates(_movableObject);
					}
				}

				StateChange(interactionResult, _movableObject);
			}

			if (interactionResult.Interaction == InteractionType.ChangeState)
			{
				StateChange(interactionResult, otherObject);
			}

			resultPos = otherObject.transform.position;
			return SlotAcceptResult.InteractionAccept;
		}

		private void StateChange(InteractionResult interactionResult, MovableObject mo)
		{
			// The effect appears at the object cached in CanAccept, which is the dropped one.
			MovableObjectSpawner.CreateEffects(MovableObjectSpawner.InteractionEffectPrefab, _otherObject.transform.position);
			interactionResult.Sound.Play(_movableObject.transform);

			if (mo.InteractionDrop.OnStateChangedCallback != null)
			{
				mo.InteractionDrop.OnStateChangedCallback(this);
			}

			if (_movableObject.InteractionDrop.OnStateChangedCallback != null)
			{
				_movableObject.InteractionDrop.OnStateChangedCallback(this);
			}
		}

		private bool StateChecker()
		{
			var myContainers = _movableObject.GetComponents<StatesContainer>();
			var otherContainers = _otherObject.GetComponents<StatesContainer>();
			StatesContainer[] objectContainers;
			string interactionState;
			// An empty FirstAllowState puts the condition on the dropped object's containers
			// through SecondAllowState; otherwise it applies to this object's containers.
			if (_interactionResult.FirstAllowState.IsEmpty())
			{
				objectContainers = otherContainers;
				interactionState = _interactionResult.SecondAllowState;
			}
			else
			{
				objectContainers = myContainers;
				interactionState = _interactionResult.FirstAllowState;
			}

			// Default requires the chosen containers to be empty or in default state; a comma list
			// passes if any listed state matches; an empty state passes.
			if (interactionState == "Default" && !objectContainers.IsEmptyOrDefault())
			{
				return false;
			}
			if (!interactionState.IsEmpty() && interactionState != "Default")
			{
				var states = interactionState.Split(',');
				foreach (var state in states)
				{
					if (objectContainers.CheckState(state))
					{
						return true;
					}
				}
				return false;
			}
			return true;
		}
	}
}
