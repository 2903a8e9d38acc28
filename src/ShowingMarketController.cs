/*
 * Opens the market through the injected MarketController whenever ShowMarket is called.
 */
using DRARITEC.Bears3;
using DRARITEC.Market;
using UnityDI;
using UnityDI.SceneObjectBinding;

public class ShowingMarketController : SceneObject
{
	[Dependency]
	public MarketController MarketController { get; set; }

	public void ShowMarket()
	{
		MarketController.ShowMarket();
	}
}
