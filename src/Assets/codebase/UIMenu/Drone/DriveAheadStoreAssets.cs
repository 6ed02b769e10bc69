/// <summary>
/// Static table of five coin packs, each pairing a store SKU with its coin amount, and a helper
/// that asks GameManager's IAPManager for an item's localized price, giving an empty string when
/// that price is null.
/// </summary>
public static class DriveAheadStoreAssets
{
    public static readonly VirtualCurrencyPack IAP_850_COIN_BUNDLE = new VirtualCurrencyPack("sku_850_coin_bundle", 850);
    public static readonly VirtualCurrencyPack IAP_2800_COIN_BUNDLE = new VirtualCurrencyPack("sku_2800_coin_bundle", 2800);
    public static readonly VirtualCurrencyPack IAP_7500_COIN_BUNDLE = new VirtualCurrencyPack("sku_7500_coin_bundle", 7500);
    public static readonly VirtualCurrencyPack IAP_17000_COIN_BUNDLE = new VirtualCurrencyPack("sku_17000_coin_bundle", 17000);
    public static readonly VirtualCurrencyPack IAP_30000_COIN_BUNDLE = new VirtualCurrencyPack("sku_30000_coin_bundle", 30000);

    public static string GetMarketPriceAndCurrencyForItem(string sku)
    {
        return SingletonBase<GameManager>.Instance.IAPManager.GetLocalizedPrice(sku) ?? string.Empty;
    }
}
