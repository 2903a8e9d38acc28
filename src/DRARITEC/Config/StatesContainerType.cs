/*
 * Flag set for state containers; CanBeClear is bit value 2, and 1 is named __unused.
 */
using System;

namespace DRARITEC.Config
{
	[Flags]
	public enum StatesContainerType
	{
		__unused = 1,
		CanBeClear = 2
	}
}
