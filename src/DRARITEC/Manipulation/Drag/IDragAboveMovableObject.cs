/*
 * Internal callbacks for when a drag above a MovableObject starts and when it finishes.
 */
using DRARITEC.Manipulation.Controllers;

namespace DRARITEC.Manipulation.Drag
{
	interface IDragAboveMovableObject
	{
		void DragAboveMovableObjectStarted(MovableObject movableObject);
		void DragAboveMovableObjectFinished(MovableObject movableObject);
	}
}
