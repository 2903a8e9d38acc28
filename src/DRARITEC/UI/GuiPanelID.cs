/*
 * Ids of GUI panels, several of them marked deprecated.
 */
namespace DRARITEC.UI
{
	public enum GuiPanelID
	{
		Hud,
		Mobile,
		CutPlant,
		Warning,
		ShopTransaction, // deprecated
		Familiarpedia, //deprecated
		/// <summary>
		/// Explicit values leave gaps: Inventory is 7, so 6 is unused, Dialogue is 14 and
		/// ChoosePanel is 20.
		/// </summary>
		Inventory = 7, // deprecated
		Shop2D, // deprecated
		Unlock,
		LocationUpgrade, // deprecated
		PhotoSliderbar,
		Debug,
		Dialogue = 14,
		Bank,
		Offer,
		Fader,
		GameInput,
		ChoosePanel = 20,
		HardShop,
		AtticCustomization,
		AuthorizeVk,
		Reward,
		MentorView,
		Loader,
		SubscriptionPurchase,
		UserRating,
		CollectableInfo,
	}
}
