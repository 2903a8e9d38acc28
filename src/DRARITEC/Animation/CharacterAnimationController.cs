/*
 * Drives a character's animator flags from its hand slots and hand drag detectors, and puts a
 * spawned pair of shoes on or takes them off. Awake subscribes to the character's own drag start,
 * which takes off the shoes. Init wires two sets of events. The hand drag detectors raise a hand
 * while an item hovers over it. The hand slot accept and reject callbacks route to
 * TrySetItemInHand. Each hovered item gets a drag-finished handler that resets both raised-hand
 * flags to whether each hand still holds something. The held-item flags are also written to State,
 * so ManualStart can replay them later.
 */
using DG.Tweening;
using DRARITEC.Config;
using DRARITEC.Manipulation;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drag;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Spawn;
using UnityEngine;
using UnityDI;

namespace DRARITEC.Animation
{
	/// <summary>
	/// Currently gets depentent from MovableObject to manipulate movement of character.
	/// </summary>
	[RequireComponent(typeof(MovableObject))]
	public class CharacterAnimationController : HandLessCharAnimationController
	{
		/// <summary>
		/// Injected through UnityDI; PutOnShoes and TakeOffShoes both call it, so it must be set
		/// before either runs.
		/// </summary>
		[UnityDI.Dependency]
		public MovableObjectSpawner Spawner { get; set; }

		[SerializeField]
		private DragDetector _leftHandDragDetector;
		[SerializeField]
		private DragDetector _rightHandDragDetector;

		[SerializeField]
		private SlotDropDetector _head; //head slot
		[SerializeField]
		private SlotDropDetector _body; //shirt slot
		[SerializeField]
		private SlotDropDetector _leftHand;
		[SerializeField]
		private SlotDropDetector _rightHand;

		[SerializeField]
		private SlotDropDetector _leftFoot;
		[SerializeField]
		private SlotDropDetector _rightFoot;

		/// <summary>
		/// Fetched in Awake with GetComponent and subscribed to at once, without a null check.
		/// </summary>
		private CharacterMovableObject _characterMovableObject;
		/// <summary>
		/// Set together by PutOnShoes; TakeOffShoes acts only when both are non-null.
		/// </summary>
		private MovableObject          _shoe1;
		private MovableObject          _shoe2;

		public MouthSlotDropDetector Mouth => _mouth;
		public SlotDropDetector Head  => _head;
		public SlotDropDetector Body  => _body;
		public SlotDropDetector LeftHand {
			get { return _leftHand; }
		}
		public SlotDropDetector RightHand {
			get { return _rightHand; }
		}

		/// <summary>
		/// Dragging the character itself removes any shoes it wears.
		/// </summary>
		private void OnDragStarted(MovableObject obj)
		{
			TakeOffShoes();
		}

		/// <summary>
		/// Spawns two instances of the same shoe name with physics disabled and seats one in each
		/// foot slot through a code accept.
		/// </summary>
		public void PutOnShoes(string shoeName)
		{
			const Ease INSTACE_EASE = Ease.OutQuint;

			MovableObject shoe1 = Spawner.Spawn(
				shoeName,
				Vector3.zero,
				INSTACE_EASE,
				PhysicsSpawnState.Disabled,
				SpawnReason.User,
				-1f);
			MovableObject shoe2 = Spawner.Spawn(
				shoeName,
				Vector3.zero,
				INSTACE_EASE,
				PhysicsSpawnState.Disabled,
				SpawnReason.User,
				-1f);

			_shoe1 = shoe1;
			_shoe2 = shoe2;

			Vector3 outPos;
			// The position returned by Accept is not used; the shoe's local position is zeroed
			// right after, so it sits at its parent's origin.
			_leftFoot.Accept(shoe1, out outPos, new AcceptInfo { AcceptType = AcceptType.CodeAccept });
			shoe1.transform.localPosition = Vector3.zero;
			
			_rightFoot.Accept(shoe2, out outPos, new AcceptInfo { AcceptType = AcceptType.CodeAccept });
			shoe2.transform.localPosition = Vector3.zero;
		}

		public void TakeOffShoes()
		{
			if (_shoe1 == null || _shoe2 == null)
				return;

			const Ease INSTANCE_EASE = Ease.OutQuint;
			const float INSTANCE_DURATION = -1F;

			// The shoe fields are cleared, so a later call finds no shoes to take off.
			Spawner.Despawn(
				_shoe1,
				INSTANCE_EASE,
				true,
				INSTANCE_DURATION);
			Spawner.Despawn(
				_shoe2,
				INSTANCE_EASE,
				true,
				INSTANCE_DURATION);
			_shoe1 = null;
			_shoe2 = null;
		}

		/// <summary>
		/// Raises the matching hand flag. It sets TwoHandedItem when the held object's HandState is
		/// anything but AnyHand, and the per-hand ItemIn flag otherwise. Example: an object that is
		/// not AnyHand is accepted into the right hand, so RightHandUp, TwoHandedItem and
		/// State["ItemInRightHand"] all become true. Slots other than the two hands change nothing.
		/// The attached object is read on both accept and reject.
		/// </summary>
		private void TrySetItemInHand(SlotDropDetector slot, bool itemInHand)
		{
			if (slot == _leftHand)
			{
				Handler["LeftHandUp"] = itemInHand;
				if (slot.AttachedMovableObject.HandState != HandState.AnyHand)
				{
					Handler["TwoHandedItem"] = itemInHand;
				}
				else
				{
					Handler["ItemInLeftHand"] = itemInHand;
				}
				State["ItemInLeftHand"] = itemInHand;
			}
			else if (slot == _rightHand)
			{
				Handler["RightHandUp"] = itemInHand;
				if (slot.AttachedMovableObject.HandState != HandState.AnyHand)
				{
					Handler["TwoHandedItem"] = itemInHand;
				}
				else
				{
					Handler["ItemInRightHand"] = itemInHand;
				}
				State["ItemInRightHand"] = itemInHand;
			}
		}

		/// <summary>
		/// The hand is raised only if the slot would accept the item, but the drag-finished handler
		/// is attached either way.
		/// </summary>
		private void OnDragOverLeftHand(MovableObject obj)
		{
			if (_leftHand.CanAccept(obj))
				Handler["LeftHandUp"] = true;
			obj.OnDragFinishedCallback += OnItemDragFinished;
		}

		/// <summary>
		/// If the hand already holds an object, the hand stays up and the drag-finished handler
		/// stays attached.
		/// </summary>
		private void OnDragAwayLeftHand(MovableObject obj)
		{
			if (_leftHand.AttachedMovableObject != null)
				return;
			
			Handler["LeftHandUp"] = false;
			obj.OnDragFinishedCallback -= OnItemDragFinished;
		}

		private void OnDragOverRightHand(MovableObject obj)
		{
			if (_rightHand.CanAccept(obj))
				Handler["RightHandUp"] = true;
			obj.OnDragFinishedCallback += OnItemDragFinished;
		}

		private void OnDragAwayRightHand(MovableObject obj)
		{
			if (_rightHand.AttachedMovableObject != null)
				return;
			
			Handler["RightHandUp"] = false;
			obj.OnDragFinishedCallback -= OnItemDragFinished;
		}

		/// <summary>
		/// Detaches itself, then sets each hand's raised flag from its slot contents; an item
		/// dropped elsewhere while both hands are empty lowers both.
		/// </summary>
		private void OnItemDragFinished(MovableObject obj, DropInfo dropInfo)
		{
			obj.OnDragFinishedCallback -= OnItemDragFinished;
			Handler["RightHandUp"] = _rightHand.AttachedMovableObject != null;
			Handler["LeftHandUp"] = _leftHand.AttachedMovableObject != null;
		}

		public override void Awake()
		{
			base.Awake();
			_characterMovableObject = GetComponent<CharacterMovableObject>();
			_characterMovableObject.OnDragStartedCallback += OnDragStarted;
		}

		/// <summary>
		/// Every detector and slot is optional; a null one is skipped and its events are not wired.
		/// </summary>
		protected override void Init()
		{
			base.Init();

			if (_leftHandDragDetector != null)
			{
				_leftHandDragDetector.DragOverEvent += OnDragOverLeftHand;
				_leftHandDragDetector.DragAwayEvent += OnDragAwayLeftHand;
			}

			if (_rightHandDragDetector != null)
			{
				_rightHandDragDetector.DragOverEvent += OnDragOverRightHand;
				_rightHandDragDetector.DragAwayEvent += OnDragAwayRightHand;
			}
			
			if (_leftHand != null)
			{
				_leftHand.OnSlotAcceptCallback   += (detector, o) => TrySetItemInHand(detector, true);
				_leftHand.OnSlotRejectedCallback += (detector, o) => TrySetItemInHand(detector, false);
			}

			if (_rightHand != null)
			{
				_rightHand.OnSlotAcceptCallback   += (detector, o) => TrySetItemInHand(detector, true);
				_rightHand.OnSlotRejectedCallback += (detector, o) => TrySetItemInHand(detector, false);
			}
		}

		/// <summary>
		/// Replays saved hand contents into the animator after start so held items show their pose.
		/// The hand slot is started first (it does so once) so it holds its object, since
		/// TrySetItemInHand reads its HandState.
		/// </summary>
		public override void ManualStart()
		{
			base.ManualStart();

			object value;
			// Only a stored true triggers the replay; a missing key or false leaves the animator
			// untouched.
			if (State.TryGetValue("ItemInRightHand", out value) && (bool)value)
			{
				_rightHand.ManualStart();
				TrySetItemInHand(_rightHand, true);
			}

			if (State.TryGetValue("ItemInLeftHand", out value) && (bool)value)
			{
				_leftHand.ManualStart();
				TrySetItemInHand(_leftHand, true);
			}
		}

		/// <summary>
		/// Adds nothing to the base behaviour.
		/// </summary>
		protected override void UpdateSlots()
		{
			base.UpdateSlots();
		}
	}
}
