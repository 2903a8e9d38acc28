using UnityEngine;

namespace DRARITEC.Manipulation.ObjectDetector
{
	/// <summary>
	/// Detector for the AR camera, which the player walks around: hit tests and drag maths are
	/// those of the default detector, but objects turn to face the camera where it stands.
	/// </summary>
	public class ARObjectDetector : DefaultObjectDetector
	{
		public override Quaternion GetLookRotation(Camera camera, Transform transform)
		{
			return UprightFacing(camera.transform.position - transform.position);
		}
	}
}
