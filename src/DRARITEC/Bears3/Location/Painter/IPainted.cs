/*
 * Declares the two paint roller modes and an internal read-only color contract.
 */
using UnityEngine;

namespace DRARITEC.Bears3.Location.Painter
{
	public enum PaintedObjectEnum
	{
		RollerPaint,
		RollerClear
	}

	internal interface IColor
	{
		Color Color { get;}
	}
}
