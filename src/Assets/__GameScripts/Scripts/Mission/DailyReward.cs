/*
 * Tracks the daily reward streak. TryGetDailyRewardPopup returns null on the first run. Otherwise,
 * once the server or device time passes nextRewardTime, it moves that time to the next midnight,
 * continues the streak only if today is the day after the last reward, sets up the supplied popup
 * with the streak and returns it. The game is saved in both outcomes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Serializer;

namespace Serializer {
[Serializable]
public class DailyReward {
    public int consecutiveDays;

	public DateTime previousRewardDate;

    // Next daily reward must be claimed before this date.
    public DateTime nextRewardTime;

    public DailyReward() {
        consecutiveDays = 0;
    }

	public DailyRewardPopup TryGetDailyRewardPopup(DailyRewardPopup dailyRewardPopupScript) {
        if (SingletonBase<GameManager>.Instance.FirstRun) {
            return null;
        }

        DateTime currentTime = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
        Debug.Log("CURR TIME " + currentTime.ToString());
        Debug.Log("NEXT REWARD TIME " + nextRewardTime.ToString());

        if (currentTime > nextRewardTime) {
			nextRewardTime = currentTime.AddDays(1).Date;

			// Example: last reward on day 10 and now day 11 keeps the streak, so 2 becomes 3; now
			// day 12 resets it to 0, then 1.
			if (!currentTime.Date.Equals(previousRewardDate.AddDays(1).Date)) {
                consecutiveDays = 0;
            }

			previousRewardDate = currentTime.Date;
            consecutiveDays++;

            dailyRewardPopupScript.Init(consecutiveDays, nextRewardTime);
            SingletonBase<GameManager>.Instance.SaveGame();

            return dailyRewardPopupScript;
        }

        SingletonBase<GameManager>.Instance.SaveGame();
        return null;
    }
}
}
