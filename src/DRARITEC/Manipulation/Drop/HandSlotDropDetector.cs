/*
 * One of a pair of hand slots. Objects whose HandState names a specific hand are limited by the
 * pair: they are refused when the other hand is full or this hand can't take them, and routed to
 * the other hand when they name it.
 */
using UnityEngine;
using DRARITEC.Config;
using DRARITEC.Manipulation.Controllers;

namespace DRARITEC.Manipulation.Drop
{
	public class HandSlotDropDetector : SlotDropDetector
	{
		[SerializeField]
		private HandState _hand;

		[SerializeField]
		private HandSlotDropDetector _otherHand;

		[SerializeField]
		private bool _canUseTwoHandedObjects = true;

		public override void Awake()
		{
			base.Awake();
			if (_otherHand == this)
			{
				Debug.LogError(_otherHand.name + " can't be other hand for " + name);
			}
		}

		public override bool CanAccept(Controllers.MovableObject otherObject)
		{
			if (!base.CanAccept(otherObject))
			{
				return false;
			}

			// An object in the other hand that isn't AnyHand blocks this hand too.
			if (_otherHand.AttachedMovableObject != null && _otherHand.AttachedMovableObject.HandState != HandState.AnyHand)
			{
				return false;
			}

			if (otherObject.HandState != HandState.AnyHand)
			{
				if (!_canUseTwoHandedObjects)
				{
					return false;
				}

				if (_otherHand.AttachedMovableObject != null)
				{
					return false;
				}
			}

			return true;
		}

		public override SlotAcceptResult Accept(MovableObject otherObject, out Vector3 resultPos, AcceptInfo info)
		{
			if (otherObject.HandState == HandState.AnyHand || otherObject.HandState == _hand)
			{
				return base.Accept(otherObject, out resultPos, info);
			}
			// An object naming the other hand is passed to the paired slot's Accept once this
			// slot's CanAccept allows it.
			if (CanAccept(otherObject))
			{
				return _otherHand.Accept(otherObject, out resultPos, info);
			}

			resultPos = otherObject.LastStablePos;
			return SlotAcceptResult.DontAccept;
		}
	}
}
