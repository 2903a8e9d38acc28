/*
 * Returns a world-space point for a hint: this object's position plus an inspector offset chosen
 * by the character's current body pose.
 */
using DRARITEC.Animation;
using UnityEngine;

namespace DRARITEC.Hint
{
	public class HintTarget : MonoBehaviour
	{
		[SerializeField]
		private Vector3 _sitOffset;

		[SerializeField]
		private Vector3 _lieLeftOffset;

		[SerializeField]
		private Vector3 _lieRightOffset;

		[SerializeField]
		private Vector3 _lieOnBackOffset;

		[SerializeField]
		private Vector3 _default;

		public Vector3 GetPosition(HandLessCharAnimationController animationController)
		{
			// A missing controller or a character being dragged uses the _default offset, so the
			// hint does not follow a pose that is changing.
			if (animationController == null || animationController.IsDragging) return transform.position + _default;

			switch (animationController.BodyState)
			{
				case CharacterBodyState.Sit:
					return transform.position + _sitOffset;
				case CharacterBodyState.LieLeft:
					return transform.position + _lieLeftOffset;
				case CharacterBodyState.LieRight:
					return transform.position + _lieRightOffset;
				case CharacterBodyState.LieOnBack:
					return transform.position + _lieOnBackOffset;
				// Any body state without its own offset also falls back to _default.
				default:
					return transform.position + _default;
			}
		}
	}
}
