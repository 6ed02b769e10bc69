/*
 * Sells five consumable coin bundles through Unity IAP. Initialize registers them and starts an
 * asynchronous setup that ends in OnInitialized or OnInitializeFailed. Until OnInitialized stores
 * the controller, buying only logs and prices come back null. ProcessPurchase credits, records and
 * saves the coins of the bought bundle.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : IStoreListener
{
	private IStoreController _controller;

	public void Initialize()
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach (var bundle in Bundles())
		{
			builder.AddProduct(bundle.ItemId, ProductType.Consumable);
		}
		UnityPurchasing.Initialize(this, builder);
	}

	private static VirtualCurrencyPack[] Bundles()
	{
		return new[] { DriveAheadStoreAssets.IAP_850_COIN_BUNDLE, DriveAheadStoreAssets.IAP_2800_COIN_BUNDLE, DriveAheadStoreAssets.IAP_7500_COIN_BUNDLE,
			DriveAheadStoreAssets.IAP_17000_COIN_BUNDLE, DriveAheadStoreAssets.IAP_30000_COIN_BUNDLE };
	}

	public void BuyItem(string itemId)
	{
		if (_controller == null)
		{
			Debug.Log("IAP: store not initialized, cannot buy " + itemId);
			return;
		}
		_controller.InitiatePurchase(itemId);
	}

	public string GetLocalizedPrice(string itemId)
	{
		// Null before initialization, or for an id the store does not know.
		Product product = _controller == null ? null : _controller.products.WithID(itemId);
		return product == null ? null : product.metadata.localizedPriceString;
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		_controller = controller;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("IAP: initialization failed: " + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		string id = e.purchasedProduct.definition.id;
		// The same Bundles list used for registration decides what each product id pays.
		foreach (var bundle in Bundles())
		{
			if (bundle.ItemId == id)
			{
				GameManager gm = SingletonBase<GameManager>.Instance;
				gm.PlayerData.coins += bundle.CurrencyAmount;
				gm.GotIncomeFromSource(bundle.CurrencyAmount, "IAP " + id);
				gm.SaveGame();
				gm.AddCoins(bundle.CurrencyAmount);
				// Returning Complete tells Unity IAP that the purchase is finished, so it is not
				// delivered again; an unknown id is completed too, with no coins.
				return PurchaseProcessingResult.Complete;
			}
		}
		Debug.LogError("IAP: unknown product " + id);
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		Debug.Log("IAP: purchase of " + product.definition.id + " failed: " + reason);
	}
}
