/*
 * Supplies the current UTC time through an interface instead of a static clock.
 */
using System;

namespace DRARITEC.IAP
{
	public interface ITimeProvider
	{
		DateTime GetUtcNow();
	}
}
