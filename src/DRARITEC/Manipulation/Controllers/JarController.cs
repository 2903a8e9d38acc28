/*
 * Gives a jar a liquid container whose state decides whether the parent movable object carries the
 * Food flag, refreshed on every container state change. A dropped object's state changes for this
 * jar's name are scanned, and the first one whose From matches the container is applied. Eating is
 * forwarded to the container.
 */
using DRARITEC.Audio;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.Interfaces;
using DRARITEC.Manipulation.StatesContainers;
using QuabeVia.Manipulation;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Manipulation.Controllers
{
	public class JarController : InteractiveObjectController, ISlotAcceptor, IEatable
	{
		[SerializeField]
		protected LiquidContainer _liquidContainer;
		[SerializeField]
		protected SlotDropDetector _slot;
		[SerializeField]
		protected GameObject _successCookEffectPrefab;
		private MovableObject _movableComponent;
		private DRARITEC.Config.ItemType _movableDefaultFlags;

		public override void Awake()
		{
			base.Awake();

			_movableComponent = GetComponentInParent<MovableObject>();
			_movableDefaultFlags = _movableComponent.ItemCurrentFlags;

			_liquidContainer.StateChanged += UpdateEatableFlag;
		}

		private void UpdateEatableFlag()
		{
			if(_liquidContainer.IsAnyState)
				_movableComponent.ItemCurrentFlags = _movableDefaultFlags | DRARITEC.Config.ItemType.Food;
			else
				_movableComponent.ItemCurrentFlags = _movableDefaultFlags;
		}


		#region ISlotAcceptor implementation

		public SlotAcceptResult OnSlotAccept(MovableObject otherObject, SlotDropDetector slot)
		{
			// Example: a matching change with To "Repeat" plays its sound and calls MoveState with
			// the dropped object, and the loop keeps scanning; any other To switches the liquid,
			// destroys the dropped object with the success effect and returns FakeAccept.
			var stateChanges = otherObject.GetStateChangesWith(gameObject.name);

			foreach(var stateChange in stateChanges)
			{
				if(_liquidContainer.CheckCondition(stateChange.From))
				{
					stateChange.Sound.Play(otherObject.transform);

					if(stateChange.To == "Repeat")
						_liquidContainer.MoveState(otherObject, false);
					else
					{
						_liquidContainer.ChangeState(stateChange.To);
						_slot.DestroyAttachedObject(_successCookEffectPrefab);
						return SlotAcceptResult.FakeAccept;
					}
				}
			}

			return SlotAcceptResult.DontAccept;
		}

		public void OnSlotRejected(MovableObject otherObject, SlotDropDetector slot)
		{
		}

		public void OnForceAccept(MovableObject otherObject, SlotDropDetector slot)
		{
		}
		#endregion

		#region IEatable implementation

		public void OnEat()
		{
			_liquidContainer.OnEat();
		}
		#endregion
	}
}
