/*
 * Game modes that choose the rules and scene type.
 */
namespace Utils
{
    public enum GameMode
    {
        Classic,
        Koth,
        Multiplayer,
        Football
    }
}
