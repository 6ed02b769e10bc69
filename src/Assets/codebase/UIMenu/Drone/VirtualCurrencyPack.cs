/// <summary>
/// Immutable pair of a store item id and a currency amount.
/// </summary>
public class VirtualCurrencyPack
{
    public readonly string ItemId;
    public readonly int CurrencyAmount;

    public VirtualCurrencyPack(string itemId, int currencyAmount)
    {
        ItemId = itemId;
        CurrencyAmount = currencyAmount;
    }
}
