/*
 * Effect that plays, stops with optional clearing, and reports if it is playing.
 */
using UnityEngine;

namespace DRARITEC.Unity
{
	public interface IControlableFX
	{
		bool IsPlaying { get; } 
		void Play();
		void Stop(bool clear = false);
	}
}
