/*
 * How a movable object is treated on drop: default, kept, or destroyed after touch.
 */
namespace DRARITEC.Manipulation.Controllers
{
	public enum MovableObjectsDropEnum
	{
		Default,
		DontDrop,
		DestroyAfterTouchFinished
	}
}
