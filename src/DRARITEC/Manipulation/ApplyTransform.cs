using UnityEngine;

namespace DRARITEC.Manipulation
{
	/// <summary>
	/// Keeps the object at the position and rotation of a target transform for as long as the
	/// component is on it.
	/// </summary>
	public class ApplyTransform : MonoBehaviour
	{
		[SerializeField]
		private Transform _target;

		private void LateUpdate()
		{
			transform.position = _target.position;
			transform.rotation = _target.rotation;
		}
	}
}
