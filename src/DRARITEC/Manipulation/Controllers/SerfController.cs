/*
 * While its parent movable object is in water, objects dropped on it are accepted and set as that
 * movable's RerouteMovableObject; out of water, drops are refused. A rejected slot clears the
 * reroute, and a forced accept sets it without the water check.
 */
using DRARITEC.Audio;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.StatesContainers;
using QuabeVia.Manipulation;
using UnityDI.SceneObjectBinding;

namespace DRARITEC.Manipulation.Controllers
{
	public class SerfController : InteractiveObjectController, ISlotAcceptor
	{
		MovableObject _movable;

		public override void Awake()
		{
			base.Awake();

			_movable = GetComponentInParent<MovableObject>();
		}

		#region ISlotAcceptor implementation

		public SlotAcceptResult OnSlotAccept(MovableObject otherObject, SlotDropDetector slot)
		{
			if(!_movable.InWater)
				return SlotAcceptResult.DontAccept;

			_movable.RerouteMovableObject = otherObject;
			return SlotAcceptResult.Accept;
		}

		public void OnSlotRejected(MovableObject otherObject, SlotDropDetector slot)
		{
			_movable.RerouteMovableObject = null;
		}

		public void OnForceAccept(MovableObject otherObject, SlotDropDetector slot)
		{
			_movable.RerouteMovableObject = otherObject;
		}
		#endregion
	}
}
