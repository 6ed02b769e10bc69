/*
 * Models a daily challenge whose progress lives in its end conditions. ChallengeWithAction builds
 * a template, and instantiatedChallenge deep-copies it by binary serialization, then runs the
 * template's instantiationAction on the copy. During a match, SetConditionTypeUpTo and
 * IncreaseConditionTypeBy update the matching conditions, but only when the match fits the
 * required arena, cars, AI setup and mission state. Meeting a loss condition before the
 * requirement wipes all progress. Meeting a victory condition completes the challenge once: it
 * grants the rewards, records IdKey and saves.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Serializer;

namespace Serializer {
[Serializable]
public class DailyChallenge {
    public DateTime deadline;
    /// <summary>
    /// Set by Complete and checked before completing, so one instance grants its rewards at most
    /// once.
    /// </summary>
    public bool completed = false;

    public string descriptionKey;
    public string[] descriptionReplaceStrings;

    /// <summary>
    /// status copies the victory condition's amountComplete and is compared with requirement to
    /// tell whether the challenge is already met.
    /// </summary>
    public int requirement;
    public int status;

    public int itemId1;
    public int itemId2;

    public bool p1AIOn;
    public bool p2AIOn = true;
    /// <summary>
    /// A required ID of 0 accepts any value (see RequirementsMatched).
    /// </summary>
    public int requiredArenaID;
    public int requiredP1CarID;
    public int requiredP2CarID;

    /// <summary>
    /// Progress counts only when "a mission is active" equals this flag.
    /// </summary>
    public bool allowMission = false;

    public Mission.Reward[] rewards;
    public Mission.EndCondition[] endConditions;

    /// <summary>
    /// Runs once on each instantiated copy and is then cleared, so a copy never runs it again.
    /// </summary>
    public Action<DailyChallenge> instantiationAction;
    public Func<bool> allowed;

    /// <summary>
    /// OptionalField lets older serialized data without these fields still deserialize, leaving
    /// them at 0 and false.
    /// </summary>
    [OptionalField(VersionAdded = 2)]
    public int completedChallengesRequired = 0;

    [OptionalField(VersionAdded = 2)]
    public bool shootingCarRequired = false;

    public static DailyChallenge ChallengeWithAction(Action<DailyChallenge> action) {
        DailyChallenge newChallenge = new DailyChallenge();
        action.Invoke(newChallenge);
        return newChallenge;
    }

    /// <summary>
    /// The in-memory round trip gives the copy its own rewards and end conditions instead of
    /// sharing the template's.
    /// </summary>
    public DailyChallenge instantiatedChallenge() {
        DailyChallenge copy = null;
        IFormatter formatter = new BinaryFormatter();
        using (Stream stream = new MemoryStream()) {
            formatter.Serialize(stream, this);
            stream.Position = 0;
            copy = (DailyChallenge) formatter.Deserialize(stream);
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
    /// Joins descriptionKey and the three required IDs with '%': key abc, cars 3 and 0 and arena 2
    /// give abc%3%0%2.
    /// </summary>
    public string IdKey() {
        return descriptionKey + "%" + requiredP1CarID + "%" + requiredP2CarID + "%" + requiredArenaID;
    }

    /// <summary>
    /// Adds only the values of Coins rewards; an empty rewards array gives 0.
    /// </summary>
    public int CoinRewardAmount() {
        int sum = 0;
        foreach (Mission.Reward r in rewards) {
            if (r.type == Mission.RewardType.Coins) {
                sum += r.value;
            }
        }

        return sum;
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

    /// Sets the conditions of the conditionType to the amount. This optimizes the resource use to count for example all coins crashed into up during a match.
    public void SetConditionTypeUpTo(Mission.EndConditionType type, int amount) {
        GameManager gm = SingletonBase<GameManager>.Instance;

        if (!RequirementsMatched()) {
            return;
        }

        // A condition matches its exact type; Victory also matches every victory condition,
        // AllLossConditions every loss condition, and AllConditions every condition.
        foreach (Mission.EndCondition ec in endConditions) {
            if ((ec.type == type) || (type == Mission.EndConditionType.Victory && ec.victoryCondition) ||
                (type == Mission.EndConditionType.AllLossConditions && !ec.victoryCondition) ||
                (type == Mission.EndConditionType.AllConditions)) {
                // Progress here only ever rises: with amountComplete 4, a call with amount 3
                // leaves it at 4.
                ec.amountComplete = Math.Max(ec.amountComplete, amount);

                // status is read before it is updated below. A loss condition met while status <
                // requirement resets everything; once status reaches requirement, loss conditions
                // no longer reset.
                if (ec.amountComplete >= ec.amountRequired) {
                    if (status < requirement && !ec.victoryCondition) {
                        Reset();
                    } else if (!completed && status < requirement && ec.victoryCondition) {
                        Complete();
                    }
                }

                if (ec.victoryCondition) {
                    status = ec.amountComplete;
                }
            }
        }
    }

    /// <summary>
    /// Same matching and completion rules as SetConditionTypeUpTo, but amount is added. Example:
    /// requirement 3, a victory condition needing 3 that stands at 2, and status 2. Adding 1 gives
    /// 3 ≥ 3 with status 2 &lt; 3, so Complete runs and status becomes 3.
    /// </summary>
    public void IncreaseConditionTypeBy(Mission.EndConditionType type, int amount) {
        Debug.Log("Current daily challenge status: " + status);
        GameManager gm = SingletonBase<GameManager>.Instance;

        if (!RequirementsMatched()) {
            return;
        }

        foreach (Mission.EndCondition ec in endConditions) {
            if ((ec.type == type) || (type == Mission.EndConditionType.Victory && ec.victoryCondition) ||
                (type == Mission.EndConditionType.AllLossConditions && !ec.victoryCondition) ||
                (type == Mission.EndConditionType.AllConditions)) {
                ec.amountComplete += amount;

                if (ec.amountComplete >= ec.amountRequired) {
                    if (status < requirement && !ec.victoryCondition) {
                        Reset();
                    } else if (!completed && status < requirement && ec.victoryCondition) {
                        Complete();
                    }
                }

                if (ec.victoryCondition) {
                    status = ec.amountComplete;
                }
            }
        }
    }

    /// <summary>
    /// Each required ID of 0 acts as a wildcard; the AI flags must match exactly, and whether a
    /// mission is active must equal allowMission.
    /// </summary>
    private bool RequirementsMatched() {
        GameManager gm = SingletonBase<GameManager>.Instance;

        if (requiredArenaID != 0 && requiredArenaID != gm.matchSettings.level) {
            return false;
        }

        if (requiredP1CarID != 0 && requiredP1CarID != gm.matchSettings.p1Car) {
            return false;
        }

        if (requiredP2CarID != 0 && requiredP2CarID != gm.matchSettings.p2Car) {
            return false;
        }

        if (gm.matchSettings.p1AIOn != p1AIOn || gm.matchSettings.p2AIOn != p2AIOn) {
            return false;
        }

        if (((gm.currentMission != null && gm.currentMission.active) != allowMission)) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Zeroes status and every condition's progress, not only the condition that triggered it.
    /// </summary>
    private void Reset() {
        status = 0;
        foreach (Mission.EndCondition ec in endConditions) {
            ec.amountComplete = 0;
        }
    }

    /// <summary>
    /// Saves right after recording the rewards and IdKey; the UI is updated only if a
    /// DailyChallengeUI exists in the scene.
    /// </summary>
    private void Complete() {
        completed = true;
        SingletonBase<GameManager>.Instance.GiveRewards(rewards, true, "daily challenge");
        SingletonBase<GameManager>.Instance.PlayerData.statistics.DailyChallengesCompleted++;
        SingletonBase<GameManager>.Instance.PlayerData.completedDailyChallenges.Add(IdKey());
        SingletonBase<GameManager>.Instance.SaveGame();

        DailyChallengeUI dcui = GameObject.FindObjectOfType<DailyChallengeUI>();
        if (dcui != null) {
            dcui.ShowCompleted();
        }

        Debug.Log("Daily challenge " + descriptionKey + " completed");
    }
}
}
