/*
 * Shows rewarded video ads through Unity Ads as a singleton, with test mode following
 * Debug.isDebugBuild. An ad watched to the end pays out coins, which are added and saved, or
 * starts a two-versus-two match.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Utils;

public class AdsHelper : SingletonBase<AdsHelper>
{
	public string gameId = "1234567";
	public string rewardedPlacementId = "rewardedVideo";

	protected override void OnAwake()
	{
		base.OnAwake();
		Advertisement.Initialize(gameId, Debug.isDebugBuild);
	}

	public bool IsAdReady()
	{
		return Advertisement.isInitialized && Advertisement.IsReady(rewardedPlacementId);
	}

	public void ShowRewardedAd(AdRewardType type, string placement, int amount = 0)
	{
		// When no ad is ready, only a log line is written: no callback runs and nothing is
		// rewarded.
		if (!IsAdReady())
		{
			Debug.Log("Rewarded ad not ready: " + placement);
			return;
		}
		ShowOptions options = new ShowOptions();
		options.resultCallback = result => OnAdResult(result, type, placement, amount);
		Advertisement.Show(rewardedPlacementId, options);
	}

	private void OnAdResult(ShowResult result, AdRewardType type, string placement, int amount)
	{
		Debug.Log("Rewarded ad " + placement + ": " + result);
		// Skipped or failed ads give nothing; adWatched is set for every finished ad before the
		// reward is chosen.
		if (result != ShowResult.Finished)
		{
			return;
		}
		GameManager gm = SingletonBase<GameManager>.Instance;
		gm.adWatched = true;
		switch (type)
		{
			case AdRewardType.Coins:
				gm.PlayerData.coins += amount;
				gm.GotIncomeFromSource(amount, placement);
				gm.SaveGame();
				gm.AddCoins(amount);
				break;
			case AdRewardType.TwoVsTwo:
				FindObjectOfType<GameUI>().StartTwoVsTwo(true);
				break;
		}
	}
}
