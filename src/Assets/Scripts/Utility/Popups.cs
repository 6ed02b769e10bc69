/*
 * Kinds of popup dialogs.
 */
namespace Utils
{
    public enum Popups
    {
        NoCoins,
        ZeroWinChance,
        UpdateAvailable,
        Info
    }
}
