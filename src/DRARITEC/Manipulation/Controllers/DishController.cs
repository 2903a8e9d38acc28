/*
 * Tracks what sits in a dish's slot as a SlotState and mirrors it onto the parent movable object's
 * item flags, adding the Food flag while the dish counts as eatable. Slot callbacks set the state
 * from the dropped object's own Food flag, and OnSlotAccept then takes its accept result from the
 * overridable Cook step. Eating either empties a liquid container on the attached object or
 * destroys that object and frees the slot. Subclasses refine eatability and react to slot changes
 * through OnSlotStateChanged.
 */
using DRARITEC.Audio;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.Interfaces;
using DRARITEC.Manipulation.StatesContainers;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using DRARITEC.Config;

namespace DRARITEC.Manipulation.Controllers
{
	public class DishController : QuabeVia.Manipulation.InteractiveObjectController, IEatable, ISlotAcceptor
	{
		[SerializeField]
		protected SlotDropDetector _slot;

		private SlotState _slotState;
		protected MovableObject _movableComponent;
		/// <summary>
		/// Captured once in Awake, before any Food bit is added, so UpdateEatableFlag can restore
		/// the original flags when the dish stops being eatable.
		/// </summary>
		private ItemType _movableDefaultFlags;

		public SlotState SlotState
		{
			get { return _slotState; }
			set
			{
				if(_slotState == value)
					return;

				_slotState = value;
				OnSlotStateChanged();
			}
		}

		public override void Awake()
		{
			base.Awake();

			_movableComponent = GetComponentInParent<MovableObject>();
			_movableDefaultFlags = _movableComponent.ItemCurrentFlags;
		}

		protected virtual SlotAcceptResult Cook()
		{
			return SlotAcceptResult.Accept;
		}

		protected virtual bool IsEatable()
		{
			return SlotState == SlotState.Eatable;
		}

		protected virtual void OnSlotStateChanged()
		{
			UpdateEatableFlag();
		}

		protected void UpdateEatableFlag()
		{
			if(IsEatable())
				_movableComponent.ItemCurrentFlags = _movableDefaultFlags | ItemType.Food;
			else
				_movableComponent.ItemCurrentFlags = _movableDefaultFlags;
		}

		#region IEatable implementation
		public virtual void OnEat()
		{
			if(_slot.AttachedMovableObject == null)
				return;

			var liquidContainer = _slot.AttachedMovableObject
				.GetComponentInChildren<LiquidContainer>();
			// A liquid on the attached object is emptied but the object itself stays, so the slot
			// becomes NonEatable rather than Free.
			if(liquidContainer != null)
			{
				liquidContainer.ClearState();
				SlotState = SlotState.NonEatable;
			}
			else
			{
				_slot.DestroyAttachedObject();
				SlotState = SlotState.Free;
			}
		}
		#endregion

		#region ISlotAcceptor implementation

		private void TryAccept(MovableObject otherObject)
		{
			var isEatable = otherObject.ItemCurrentFlags.HasFlag(ItemType.Food);
			SlotState = isEatable ? SlotState.Eatable : SlotState.NonEatable;
		}

		public virtual SlotAcceptResult OnSlotAccept(MovableObject otherObject, SlotDropDetector slot)
		{
			TryAccept(otherObject);

			return Cook();
		}

		public virtual void OnSlotRejected(MovableObject otherObject, SlotDropDetector slot)
		{
			SlotState = SlotState.Free;
		}

		public virtual void OnForceAccept(MovableObject otherObject, SlotDropDetector slot)
		{
			TryAccept(otherObject);
		}
		#endregion
	}
}
