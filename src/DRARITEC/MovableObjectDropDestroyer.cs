using System;
using DG.Tweening;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.Interfaces;
using DRARITEC.Spawn;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC {
	/// <summary>
	/// Destroyer defines, whether object should be rejected or accepted (and destroyed).
	/// <para> It also has activation possibilities. </para>
	/// </summary>
    public class MovableObjectDropDestroyer : SceneObject, IDropDetector, ISlotAcceptingObject, IActivatable {
        [Dependency]
        public MovableObjectSpawner MovableObjectSpawner { private get; set; }

		/// <summary>
		/// Is destroyer active right now? Read-only.
		/// </summary>
		private bool _isActive;

		/// <summary>
		/// Layer name string, which is used as layer's number in Start method.
		/// </summary>
		[SerializeField]
		private string _layerName;

		/// <summary>
		/// Layer number in Unity Layers list. Receives value on Start.
		/// </summary>
		private int _layer;

        private void Start() {
            // NameToLayer returns -1 for an unknown name; no object is on layer -1, so nothing
            // would ever be accepted.
            _layer = LayerMask.NameToLayer(_layerName);
        }

		/// <summary>
		/// Reject atm. Doesn't have any implementation.
		/// </summary>
		public void Reject() {
		}

		/// <summary>
		/// Accepting movable object if destroyer is active and object has same layer.
		/// <para> Object is moved to the destroyer and destroyed with despawn method. </para>
		/// <para> In other cases it rejects object and nothing happens otherwyse. </para>
		/// </summary>
		public SlotAcceptResult Accept(Manipulation.Controllers.MovableObject otherObject, out Vector3 resultPos, AcceptInfo info) {
            // Both conditions must match CanAccept, otherwise a drop could be accepted that the
            // check refused.
            if (_isActive && otherObject.gameObject.layer == _layer) {
                resultPos = transform.position;
                // The object snaps to the destroyer before despawning, so the despawn animation
                // starts from here.
                otherObject.transform.position = resultPos;
                MovableObjectSpawner.Despawn(otherObject, Ease.OutQuint, true, -1f);

                return SlotAcceptResult.Accept;
            }
            // On refusal the reported position is the object's own, so it stays where it is.
            resultPos = otherObject.transform.position;
            return SlotAcceptResult.DontAccept;
        }

		/// <summary>
		/// Accepted callback.
		/// </summary>
		public event Action<InteractiveDropObject, Manipulation.Controllers.MovableObject> Accepted;

		/// <summary>
		/// Checks whether movable object can be accepted or not.
		/// </summary>
		public bool CanAccept(Manipulation.Controllers.MovableObject otherObject) {
            return _isActive && otherObject.gameObject.layer == _layer;
        }

		/// <summary>
		/// Returns current state as a true or false.
		/// </summary>
		public bool IsActive() {
            return _isActive;
        }

		/// <summary>
		/// Sets the active state.
		/// </summary>
		public void Activate(bool active) {
		    _isActive = active;
		}

		/// <summary>
		/// Sets object inactive.
		/// </summary>
		public void Deactivate() {
		    Activate(false);
		}

		/// <summary>
		/// Activates object.
		/// </summary>
		public void Activate() {
		    Activate(true);
		}
	}
}
