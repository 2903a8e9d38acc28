using System;

namespace FluffyUnderware.DevTools
{
	/// <summary>
	/// Value clamping
	/// </summary>
	public enum DTValueClamping
	{
		/// <summary>
		/// Range = 3 has the same number as Min and Max together, although the enum is not marked
		/// [Flags].
		/// </summary>
		None = 0,
		Min=1,
		Max=2,
		Range=3
	}
}
