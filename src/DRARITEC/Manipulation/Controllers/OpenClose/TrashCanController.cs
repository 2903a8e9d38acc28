/*
 * Opens the trash can while a droppable object is dragged over it, then returns the lid to the
 * open state last chosen by clicking. That remembered state is read from the OpenCloseController
 * at Start, flipped on each click, and applied when the drag leaves and after the garbage slot
 * accepts something.
 */
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.StatesContainers;
using UnityEngine;

namespace DRARITEC.Manipulation.Controllers.OpenClose
{
	class TrashCanController : StaticObject
	{
		[SerializeField]
		private GarbageSlotDropDetector _slot;
		[SerializeField]
		private Animator _animator;

		private OpenCloseController _openCloseController;
		private bool _wasOpen;

		public override void Awake()
		{
			base.Awake();

			_openCloseController = GetComponent<OpenCloseController>();
			_slot.OnGarbageSlotAcceptCallback += Animate;
		}

		protected override void Start()
		{
			base.Start();

			_wasOpen = _openCloseController.IsOpened;
		}

		private void Animate()
		{
			if(!_wasOpen)
				_openCloseController.Close();
		}

		public void OnDragOver(MovableObject movableObject)
		{
			if(_slot.CanAccept(movableObject))
				_openCloseController.Open();

			var statesContainers = movableObject.GetComponentsInChildren<StatesContainer>();
			foreach(var statesContainer in statesContainers)
			{
				// Besides objects the slot accepts directly, any carried container of the slot's
				// accepting type that holds some state also opens the lid.
				if(statesContainer.ContainerType != _slot.AcceptingContainers ||
					!statesContainer.IsAnyState)
					continue;
				_openCloseController.Open();
				return;
			}
		}

		public void OnDragAway(MovableObject movableObject)
		{
			if(!_wasOpen)
				_openCloseController.Close();
		}

		public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
		{
			base.OnPointerClick(eventData);
			_wasOpen = !_wasOpen;
		}
	}
}
