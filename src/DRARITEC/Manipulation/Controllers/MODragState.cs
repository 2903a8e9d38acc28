/*
 * States of a movable-object drag, from the drag camera to the main camera.
 */
namespace DRARITEC.Manipulation.Controllers
{
	public enum MODragState
	{
		DragCamera,
		StartMainCamera,
		MainCamera
	}
}
