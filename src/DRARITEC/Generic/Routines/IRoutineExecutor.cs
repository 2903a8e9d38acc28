/*
 * Starts an IEnumerator or an IRoutine and returns the IRoutine handle that StopRoutine later
 * takes.
 */
using System.Collections;

namespace DRARITEC.Generic.Routines
{
	public interface IRoutineExecutor
	{
		IRoutine StartRoutine(IEnumerator routine);
		IRoutine StartRoutine(IRoutine routine);
		void StopRoutine(IRoutine routine);
	}
}
