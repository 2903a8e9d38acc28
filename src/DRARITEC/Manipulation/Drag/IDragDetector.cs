/*
 * Receives a MovableObject dragged over or away, the latter with a string callback, plus a notice
 * when dragging away ends.
 */
using System;


using DRARITEC.Manipulation.Controllers;

namespace DRARITEC.Manipulation.Drag
{
	public interface IDragDetector
	{
		void OnDragOver(MovableObject movableObject);

		void OnDragAway(MovableObject movableObject, Action<string> callback);

		void OnEndDragAway();
	}
}
