/*
 * Serializable mission record: pools of cars, helmets and levels, display text, an optional
 * round-settings override, collectable setup and end conditions with progress counters. Progress
 * comes in through SetConditionTypeUpTo, which keeps the higher value, or IncreaseConditionTypeBy,
 * which adds; the types Victory, AllLossConditions and AllConditions select whole groups of
 * conditions. Completed is set once every victory condition reaches its amount while no loss
 * condition has, and later updates never clear it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Utils;

namespace Serializer {
[Serializable]
public class Mission {
    public enum EndConditionType {
        WinRounds,
        WinGames,
        LoseRounds,
        CollectItems,
        KothScore,
        KillSpecificEnemy,
        FootballWinMatches,
        FootballGoals,
        FootballOpponentGoals,
        Victory,
        AllLossConditions,
        AllConditions
    }

    public enum RewardType {
        Coins,
        Car,
        Level,
        BossAchievement,
        UpgradePoints
    }

    [Serializable]
    public class EndCondition {
        /// <summary>
        /// True for a goal to reach; false for a loss condition that fails the mission once
        /// reached.
        /// </summary>
        public bool victoryCondition;
        public EndConditionType type;
        public int amountRequired;
        /// <summary>
        /// Starts at 0, since the constructor does not set it.
        /// </summary>
        public int amountComplete;

        public EndCondition(bool victoryCondition, EndConditionType type, int amountRequired) {
            this.victoryCondition = victoryCondition;
            this.type = type;
            this.amountRequired = amountRequired;
        }
    }

    [Serializable]
    public class Reward {
        public RewardType type;
        public int value;
        public int characterId;

        public Reward(RewardType type, int value, int characterId) {
            this.type = type;
            this.value = value;
            this.characterId = characterId;
        }
    }

    public bool active;
    public bool completed;
    public int id;
    public bool firstCompletion;
    public Mission hardcoreVersion;
    public MissionPoolType poolId;
    public int dayOffset;
    public GameMode gameMode;
    public bool useInvisibleHelmetForP2;
    public bool epic;

    public ArrayList carPoolP1;
    public ArrayList helmetPoolP1;
    public ArrayList carPoolP2;
    public ArrayList helmetPoolP2;
    public ArrayList levelPool;
    public List<int> alternativeCarPoolP2;
    public bool useAlternativeCarPool;
    public bool summonP2CarsAndHelmetsInOrder;
    public int p2PoolIndex;

    public string missionName;
    public string missionDescription;
    public string[] missionDescriptionReplaceStrings;

    public RoundSettings roundSettingsOverride;
    public EndCondition[] endConditions;
    public Reward[] rewards;

    public string[] collectableLayouts;
    public string collectableObject;
    public bool collectablesSpawnInOrder;
    public bool useCustomSpawnInterval;
    public float customSpawnInterval;
    public int specificHelmetToKill;
    public int specificCarToKill;
    public bool allowsHighScore;

    public void SetConditionTypeUpTo(EndConditionType type, int amount) {
        // endConditions must be non-null here and in the other loops.
        foreach (EndCondition ec in endConditions) {
            if (Matches(ec, type)) {
                // Keeps the higher value: reporting 3 after 5 leaves 5.
                ec.amountComplete = Math.Max(ec.amountComplete, amount);
            }
        }
        UpdateCompleted();
    }

    public void IncreaseConditionTypeBy(EndConditionType type, int amount) {
        foreach (EndCondition ec in endConditions) {
            if (Matches(ec, type)) {
                // Adds to the count: 2 done plus an amount of 1 gives 3.
                ec.amountComplete += amount;
            }
        }
        UpdateCompleted();
    }

    public bool Failed() {
        foreach (EndCondition ec in endConditions) {
            // Reaching the amount counts as hit, so a loss condition with amountRequired 0 reports
            // failure from the start.
            if (!ec.victoryCondition && ec.amountComplete >= ec.amountRequired) {
                return true;
            }
        }
        return false;
    }

    private static bool Matches(EndCondition ec, EndConditionType type) {
        // Victory matches every victory condition, AllLossConditions every loss condition and
        // AllConditions every condition; any other type must match exactly.
        return (ec.type == type) || (type == EndConditionType.Victory && ec.victoryCondition) ||
               (type == EndConditionType.AllLossConditions && !ec.victoryCondition) ||
               (type == EndConditionType.AllConditions);
    }

    private void UpdateCompleted() {
        // Failure blocks completion; with no victory conditions and no failure, the first update
        // sets completed.
        if (completed || Failed()) {
            return;
        }
        foreach (EndCondition ec in endConditions) {
            if (ec.victoryCondition && ec.amountComplete < ec.amountRequired) {
                return;
            }
        }
        completed = true;
    }
}
}
