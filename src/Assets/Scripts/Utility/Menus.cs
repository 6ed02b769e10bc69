/*
 * Menu screens that can be navigated to.
 */
namespace Utils
{
    public enum Menus
    {
        Main,
        ModeSelection,
        ModeSelection2P,
        CarSelection,
        SuperstarStadium,
        CharacterUpgrade,
        IAPShop,
        Casino,
        MissionMenu
    }
}
