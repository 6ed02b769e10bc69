/*
 * Drives the post-match reward drones. The normal reward is 5 coins and the ad reward is 45. Both
 * rise to 10 and 60 when player one's score has reached the match length in a match against the
 * AI. UpdateCoinTexts, claimNormalReward and claimBigReward each repeat that test, so a changed
 * amount must be changed in all three. Both claim paths finish by asking GameUI to hide the drones
 * and show the end-game menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class DroneReward : MonoBehaviour
{
    public Text normalRewardAmountText;
    public Text adRewardAmountText;
    public DroneReward() { }

    public void UpdateCoinTexts()
    {
        // Either label may be left unassigned, and it is then simply not updated.
        if (normalRewardAmountText != null)
        {
            int normalRewardPrize = 5;
            if (SingletonBase<GameManager>.Instance.footballScore1 >= SingletonBase<GameManager>.Instance.matchLength && SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
            {
                normalRewardPrize = 10;
            }
            normalRewardAmountText.text = normalRewardPrize.ToString();
        }
        if (adRewardAmountText != null)
        {
            int bigRewardPrize = 45;
            if (SingletonBase<GameManager>.Instance.footballScore1 >= SingletonBase<GameManager>.Instance.matchLength && SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
            {
                bigRewardPrize = 60;
            }
            adRewardAmountText.text = bigRewardPrize.ToString();
        }
    }

    public void claimNormalReward()
    {
        int normalRewardPrize = 5;
        if (SingletonBase<GameManager>.Instance.footballScore1 >= SingletonBase<GameManager>.Instance.matchLength && SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
        {
            normalRewardPrize = 10;
        }
        // The prize is multiplied by the reward multiplier. For example, 10 coins with a
        // multiplier of 2 credits 20. The same product is reported as income, saved, and passed to
        // AddCoins.
        SingletonBase<GameManager>.Instance.PlayerData.coins += normalRewardPrize * SingletonBase<GameManager>.Instance.GetRewardMultiplier();
        SingletonBase<GameManager>.Instance.GotIncomeFromSource(normalRewardPrize * SingletonBase<GameManager>.Instance.GetRewardMultiplier(), "game reward");
        SingletonBase<GameManager>.Instance.SaveGame();
        SingletonBase<GameManager>.Instance.delayCoins = 0.5f;
        SingletonBase<GameManager>.Instance.AddCoins(normalRewardPrize * SingletonBase<GameManager>.Instance.GetRewardMultiplier());
        SingletonBase<GameManager>.Instance.delayCoins = 0.5f;
        hideRewardDronesAndShowEndGameMenu();
    }

    public void claimBigReward()
    {
        int bigRewardPrize = 45;
        if (SingletonBase<GameManager>.Instance.footballScore1 >= SingletonBase<GameManager>.Instance.matchLength && SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
        {
            bigRewardPrize = 60;
        }
        SingletonBase<GameManager>.Instance.delayCoins = 0f;
        // The coins are not credited in this method; ShowRewardedAd receives the base prize
        // without the multiplier, together with the coin reward type.
        SingletonBase<AdsHelper>.Instance.ShowRewardedAd(Utils.AdRewardType.Coins, "Big reward", bigRewardPrize);
        SingletonBase<GameManager>.Instance.delayCoins = 0.5f;
        hideRewardDronesAndShowEndGameMenu();
    }

    public void hideRewardDronesAndShowEndGameMenu()
    {
        GameObject.FindObjectOfType<GameUI>().hideRewardDronesAndShowEndGameMenu();
    }
}
