/*
 * The menu and main scenes.
 */
namespace Utils
{
    public enum Scenes
    {
        Menu,
        Main
    }
}
