/*
 * Kinds of unlockable items.
 */
namespace Utils
{
    public enum ItemType
    {
        Car,
        Level,
        Helmet
    }
}
