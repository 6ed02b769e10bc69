/*
 * Models a sports challenge built and deep-copied the same way as DailyChallenge, but with no
 * arena, car or mission requirements. IncreaseConditionTypeBy adds progress only to conditions of
 * exactly the given type. It completes the challenge when a victory condition reaches its target
 * while status is below requirement. Completion grants the rewards, records the key with a
 * timestamp, sets the next challenge time to the following midnight and saves. It then hands this
 * challenge to GameManager for the reward popup.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Serializer;
using UnityEngine;
using UnityEngine.UI;

namespace Serializer {
[Serializable]
public class DailySportsChallenge {
    public int status;
    public int requirement;

    public Mission.Reward[] rewards;
    public Mission.EndCondition[] endConditions;

    public string descriptionKey;
    public string[] descriptionReplaceStrings;

    public Action<DailySportsChallenge> instantiationAction;
    public Func<bool> allowed;
    public static DailySportsChallenge ChallengeWithAction(Action<DailySportsChallenge> action) {
        DailySportsChallenge newChallenge = new DailySportsChallenge();
        action.Invoke(newChallenge);
        return newChallenge;
    }

    /// <summary>
    /// The BinaryFormatter round trip gives the copy its own arrays; instantiationAction then runs
    /// on the copy and is cleared.
    /// </summary>
    public DailySportsChallenge instantiatedChallenge() {
        DailySportsChallenge copy = null;
        IFormatter formatter = new BinaryFormatter();
        using (Stream stream = new MemoryStream()) {
            formatter.Serialize(stream, this);
            stream.Position = 0;
            copy = (DailySportsChallenge)formatter.Deserialize(stream);
        }

        if (copy == null) {
            return null;
        }

        if (copy.instantiationAction != null) {
            copy.instantiationAction.Invoke(copy);
        }

        copy.instantiationAction = null;
        return copy;
    }

    /// <summary>
    /// Only descriptionKey; the completion record adds a timestamp to it.
    /// </summary>
    public string IdKey() {
        return descriptionKey;
    }


    public int UpgradeRewardAward() {
        int sum = 0;
        foreach (Mission.Reward r in rewards) {
            if (r.type == Mission.RewardType.UpgradePoints) {
                sum += r.value;
            }
        }

        return sum;
    }

    public int CoinRewardAward() {
        int sum = 0;
        foreach (Mission.Reward r in rewards) {
            if (r.type == Mission.RewardType.Coins) {
                sum += r.value;
            }
        }

        return sum;
    }

    public void IncreaseConditionTypeBy(Mission.EndConditionType type, int amount) {
        GameManager gm = SingletonBase<GameManager>.Instance;

        // Only exact type matches count here; the aggregate types such as AllConditions get no
        // special handling.
        foreach (Mission.EndCondition ec in endConditions) {
            if ((ec.type == type)) {
                ec.amountComplete += amount;

                // No completed flag exists, so status < requirement is what prevents a second
                // completion, since status is set to amountComplete right after. Example:
                // requirement 5 and a condition at 4 of 5; adding 1 completes it and status
                // becomes 5, so further progress does not complete it again.
                if (ec.amountComplete >= ec.amountRequired && ec.victoryCondition && status < requirement) {
                    Complete();
                }

                if (ec.victoryCondition) {
                    status = ec.amountComplete;
                }
            }
        }
    }

    private void Reset() {
        status = 0;
        foreach (Mission.EndCondition ec in endConditions) {
            ec.amountComplete = 0;
        }
    }

    private void Complete() {
        SingletonBase<GameManager>.Instance.GiveRewards(rewards, true, "daily challenge");
        SingletonBase<GameManager>.Instance.PlayerData.statistics.DailyChallengesCompleted++;
		// Each entry is the key, '%', then the time's default string form, so repeated completions
		// of one key stay distinct.
		var completedSportsChallengeInfo = IdKey() + "%" + SingletonBase<GameManager>.Instance.GetServerOrDeviceTime().ToString();
        SingletonBase<GameManager>.Instance.PlayerData.completedDailyChallenges.Add(completedSportsChallengeInfo);
        SingletonBase<GameManager>.Instance.showDailyMissionCompletedAnimation = true;
        SingletonBase<GameManager>.Instance.PlayerData.waitingForNewLevel = true;
		
		var newSportsChallengeTime = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
		// Drops the time of day and then adds a day: any moment on day N gives the midnight that
		// starts day N+1.
		newSportsChallengeTime = new DateTime(newSportsChallengeTime.Year, newSportsChallengeTime.Month, newSportsChallengeTime.Day, 0, 0, 0);
		newSportsChallengeTime = newSportsChallengeTime.AddDays(1);
		SingletonBase<GameManager>.Instance.PlayerData.newSportsChallengeTime = newSportsChallengeTime;
        SingletonBase<GameManager>.Instance.SaveGame();
        SingletonBase<GameManager>.Instance.CompletedSportsChallenge = this;
        SingletonBase<GameManager>.Instance.ShowDailyChallengeRewardPopUp = true;
        Debug.Log("Daily challenge " + descriptionKey + " completed");
    }
}
}
