/*
 * The two currencies.
 */
namespace Utils
{
    public enum Currency
    {
        Coins,
        Keys
    }
}
