/*
 * Game input events for zoom, drag, press down and up, and single tap, with a switch to enable
 * input.
 */
using System;
using UnityEngine;

namespace DRARITEC.UI.InputPanel
{
	public interface IGameUIInput
	{
		event Action<float> OnZoom;
		event Action<Vector2, Vector2> OnDrag;
		event Action<Vector2> OnPressDown;
		event Action<Vector2> OnPressUp;
		event Action<Vector2> OnSingleTap;

		void SetInputEnabled(bool inputEnabled);
	}
}
