/*
 * Empty enum with no members.
 */
namespace Utils
{
    public enum LevelTheme
    {
    }
}
