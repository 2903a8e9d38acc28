/*
 * An IEnumerator that also reports start and finish, can be broken off and exposes an exit value.
 */
using System.Collections;

namespace DRARITEC.Generic.Routines
{
	public interface IRoutine : IEnumerator
	{
		bool IsStarted { get; }
		bool IsFinished { get; }
		void Break();
		object ExitValue { get; }
	}
}
