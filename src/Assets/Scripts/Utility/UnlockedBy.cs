/*
 * How an item gets unlocked.
 */
namespace Utils
{
    public enum UnlockedBy
    {
        Player = 0,
        SlotMachine,
        Achievement
    }
}
