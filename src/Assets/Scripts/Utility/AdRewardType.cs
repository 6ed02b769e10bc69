/*
 * Kinds of reward that an ad can give.
 */
namespace Utils
{
    public enum AdRewardType
    {
        Coins,
        TwoVsTwo
    }
}
