/*
 * Looks up item info by id and tells whether an item is used as subject.
 */
namespace DRARITEC.Config
{
	public interface IItemsConfig
	{
		ItemInfo GetItemInfo(string itemId);
		bool IsItemUsingAsSubject(string itemId);
    }
}
