using UnityEngine;
using Soomla.Store;

/// <summary>
/// This class defines our game's economy, which includes virtual goods, virtual currencies,
/// purchases, prices, etc.
/// </summary>
public class InApps : IStoreAssets {

	public const string CURRENCY_ITEM_ID = "coins";

	/// <summary>
	/// The only currency declared; the product list holds just the no-ads item.
	/// </summary>
	public static VirtualCurrency IN_CURRENCY = new VirtualCurrency(
		"Coins",                                      			// name
		"",                                                  	// description
		"coins"         				 						// item id
	);

	/// <summary>
	/// A lifetime good bought once through the market for 0.99; its id must match
	/// NO_ADS_LIFETIME_PRODUCT_ID.
	/// </summary>
	public static VirtualGood NO_ADS_LTVG = new LifetimeVG(
		"No Ads",                                 				// name
		"No More Ads!",                                     	//description
		InApps.NO_ADS_LIFETIME_PRODUCT_ID,             			// item id
		new PurchaseWithMarket(InApps.NO_ADS_LIFETIME_PRODUCT_ID, 0.99)
	);
	public const string NO_ADS_LIFETIME_PRODUCT_ID = "no_ads";

	public int GetVersion() { return 0; }

	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[]{ IN_CURRENCY };
	}

	public VirtualGood[] GetGoods() {
		return new VirtualGood[]{ NO_ADS_LTVG };
	}

	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[]{ };
	}

	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[] { };
	}

}
