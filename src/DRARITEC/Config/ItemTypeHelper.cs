/*
 * Flag tests on ItemType: HasFlag needs every bit of flag set in keys, and HasAnyFlag needs at
 * least one.
 */
namespace DRARITEC.Config
{
	public static class ItemTypeHelper
	{
		 public static bool HasFlag(this ItemType keys, ItemType flag)
		{
			return (keys & flag) == flag;
		}

		public static bool HasAnyFlag(this ItemType keys, ItemType flag)
		{
			return (keys & flag) != 0;
		}
	}
}
