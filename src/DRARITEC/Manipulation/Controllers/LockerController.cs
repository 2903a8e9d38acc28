/*
 * Keeps a locker's door colliders in step with its OpenCloseController: on open only the
 * opened-door colliders are enabled, on close only the closed-door ones.
 */
using DRARITEC.Manipulation.Drop;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Manipulation.Controllers
{
	internal class LockerController : SceneObject
	{
		[SerializeField]
		private Collider[] _closedDoorColliders;
		[SerializeField]
		private Collider[] _openedDoorColliders;
		[SerializeField]
		private SlotDropDetector[] _doorSlotDropDetectors;

		private OpenCloseController _openCloseController;

		public override void Awake()
		{
			base.Awake();

			_openCloseController = GetComponent<OpenCloseController>();

			_openCloseController.OnClose += OnClose;
			_openCloseController.OnOpen += OnOpen;
			// Door slots are handed to the open/close controller so they are disabled and enabled
			// with the door; registering in Awake, ahead of Start, lets a closed door's initial
			// DisableSlots cover them as well.
			if(_doorSlotDropDetectors.Length != 0)
				_openCloseController.AddSlots(_doorSlotDropDetectors);
		}

		private void OnClose(OpenCloseController openCloseController)
		{
			UpdateDoorCollider(false);
		}

		private void OnOpen(OpenCloseController openCloseController)
		{
			UpdateDoorCollider(true);
		}

		private void UpdateDoorCollider(bool isOpened)
		{
			foreach(var collider in _openedDoorColliders)
				collider.enabled = isOpened;
			foreach(var collider in _closedDoorColliders)
				collider.enabled = !isOpened;
		}
	}
}
