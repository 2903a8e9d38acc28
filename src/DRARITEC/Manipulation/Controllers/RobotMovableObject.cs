/*
 * A character that responds to drag, click and press input only while its battery slot holds an
 * object; each pointer and drag override forwards to the base class only in that case. At Start, a
 * robot with a battery gets its box colliders enabled and the battery's graphics and collision
 * hidden, while one without waits for the "standUp" animation frame event to enable colliders and
 * set the standing body state.
 */
using System.Linq;
using DRARITEC.Animation;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DRARITEC.Manipulation.Controllers
{
	public class RobotMovableObject : CharacterMovableObject
	{
		[SerializeField]
		private Drop.BatterySlotDropDetector _batterySlot;

		protected override void Start()
		{
			base.Start();

			// This uses Unity object truthiness, so a destroyed attached object counts as absent.
			if(_batterySlot.AttachedMovableObject)
			{
				EnableBoxColliders();
				_batterySlot.AttachedMovableObject.Graphics.GameObject.SetActive(false);
				_batterySlot.AttachedMovableObject.Collision.GameObject.SetActive(false);
			}
			else
			{
				var animator = GetComponentInChildren<Animator>();
				// Without an Animator there is no frame event to wait for, so Start ends here.
				if(!animator)
					return;

				// Every behaviour for the "standUp" animation is hooked, so the handler may run
				// once per matching state.
				var states = animator.GetBehaviours<MechanimStateEvents>()
					.Where(staeEvent => staeEvent.AnimationName == "standUp");
				foreach(var state in states)
					state.FrameReached += OnFrameReached;
			}
		}

		private void EnableBoxColliders()
		{
			var boxColliders = GetComponentsInChildren<BoxCollider>().ToList();
			boxColliders.ForEach(c => c.enabled = true);
		}

		private void OnFrameReached()
		{
			var characterAnimCtrl = GetComponentInChildren<HandLessCharAnimationController>();
			if(characterAnimCtrl != null)
			{
				EnableBoxColliders();
				characterAnimCtrl.SetBodyState(CharacterBodyState.Stand);
			}
		}

		public override void OnDrag(PointerEventData eventData)
		{
			if(_batterySlot.AttachedMovableObject)
				base.OnDrag(eventData);
		}

		public override void OnPointerClick(PointerEventData eventData)
		{
			if(_batterySlot.AttachedMovableObject)
				base.OnPointerClick(eventData);
		}

		public override void OnPointerDownStart(PointerEventData eventData)
		{
			if(_batterySlot.AttachedMovableObject)
				base.OnPointerDownStart(eventData);
		}

		public override void OnBeginDrag(PointerEventData eventData)
		{
			if(_batterySlot.AttachedMovableObject)
				base.OnBeginDrag(eventData);
		}

		public override void OnEndDrag(PointerEventData eventData)
		{
			if(_batterySlot.AttachedMovableObject)
				base.OnEndDrag(eventData);
		}

		public override void OnPointerDown(PointerEventData eventData)
		{
			if(_batterySlot.AttachedMovableObject)
				base.OnPointerDown(eventData);
		}

		public override void OnPointerUp(PointerEventData eventData)
		{
			if(_batterySlot.AttachedMovableObject)
				base.OnPointerUp(eventData);
		}
	}
}
