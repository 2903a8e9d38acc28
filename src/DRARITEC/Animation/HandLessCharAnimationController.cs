using System;
using DRARITEC.Manipulation;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.State;
using UnityEngine;

namespace DRARITEC.Animation
{
	/// <summary>
	/// Animation controller of a character without hand slots: keeps its body state (stand, sit,
	/// lie...) in the animator's "BodyState" integer, holds its mouth slot, follows the drags of
	/// its MovableObject and keeps a saved State that subclasses fill.
	/// </summary>
	public class HandLessCharAnimationController : BaseAnimationController, IStateSerializable
	{
		private const string BODY_STATE_PARAMETER = "BodyState";

		[SerializeField]
		protected MouthSlotDropDetector _mouth;

		[SerializeField]
		private UniqueId _uniqueId;
		private ObjectState _state = new ObjectState();

		private CharacterBodyState _bodyState = CharacterBodyState.Stand;
		private MovableObject _movableObject;

		/// <summary>
		/// Raised only when the body state really changes, with the new state.
		/// </summary>
		public event Action<HandLessCharAnimationController, CharacterBodyState> OnBodyStateChangedCallback;

		public CharacterBodyState BodyState => _bodyState;

		/// <summary>
		/// True from the drag start of the character's MovableObject to its drag end.
		/// </summary>
		public bool IsDragging { get; private set; }

		public UniqueId UniqueId
		{
			get { return _uniqueId; }
			set { _uniqueId = value; }
		}

		/// <summary>
		/// The same dictionary is kept and written by subclasses; a load replaces it.
		/// </summary>
		public ObjectState State
		{
			get { return _state; }
			set { _state = value; }
		}

		public override void Awake()
		{
			base.Awake();
			Init();
		}

		/// <summary>
		/// Runs once from Awake, after the handler exists, so subscriptions made here see every
		/// later accept and drag.
		/// </summary>
		protected virtual void Init()
		{
			// A controller on an object without a MovableObject is never dragged.
			_movableObject = GetComponent<MovableObject>();
			if (_movableObject != null)
			{
				_movableObject.OnDragStartedCallback  += OnMovableObjectDragStarted;
				_movableObject.OnDragFinishedCallback += OnMovableObjectDragFinished;
			}
		}

		/// <summary>
		/// Sent by the state serializer after a load: puts the body state back into the animator
		/// and the slots.
		/// </summary>
		public virtual void ManualStart()
		{
			Handler.Animator.SetInteger(BODY_STATE_PARAMETER, (int)_bodyState);
			UpdateSlots();
		}

		/// <summary>
		/// Called after each body state change and on ManualStart. The mouth follows the pose
		/// through the seat slots themselves, so there is nothing to change here.
		/// </summary>
		protected virtual void UpdateSlots()
		{
		}

		/// <summary>
		/// The animator always gets the state; the callback only when it differs from the current
		/// one.
		/// </summary>
		public void SetBodyState(CharacterBodyState state)
		{
			Handler.Animator.SetInteger(BODY_STATE_PARAMETER, (int)state);

			if (_bodyState == state)
				return;

			_bodyState = state;
			UpdateSlots();

			if (OnBodyStateChangedCallback != null)
				OnBodyStateChangedCallback(this, state);
		}

		/// <summary>
		/// A dragged character stands: the seat it leaves rejects it before this runs, and the
		/// seat it is dropped into sets its own pose.
		/// </summary>
		private void OnMovableObjectDragStarted(MovableObject obj)
		{
			IsDragging = true;
			SetBodyState(CharacterBodyState.Stand);
		}

		private void OnMovableObjectDragFinished(MovableObject obj, DropInfo dropInfo)
		{
			IsDragging = false;
		}
	}
}
