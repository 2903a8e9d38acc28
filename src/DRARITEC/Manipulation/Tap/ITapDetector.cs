
/*
 * Single callback for when a tap is detected.
 */
using DRARITEC.Manipulation.Controllers;

using UnityEngine;

namespace DRARITEC.Manipulation.Tap
{
	public interface ITapDetector
	{
		void OnTap();
	}
}
