/*
 * Plays matches and loads menu scenes to check the daily sports challenge and the daily challenge.
 * The tests cover how progress counts goals and wins, what completion pays into the saved player
 * data, how the menu tab shows the waiting or ongoing state, and when a new challenge is picked.
 * Data fields are set directly before a scene loads to put a challenge into a chosen state. Saved
 * is read after actions to confirm that results were written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Serializer;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;

public class DailyChallengeTests : GameTest
{
    /// <summary>
    /// Path prefix of the daily sports challenge tab in the main menu; element paths below are
    /// appended to it.
    /// </summary>
    const string Tab = "Canvas/MenuHandler/MainMenu/SportsChallengeTab/DailySportsChallenge/";

    /// <summary>
    /// Start of the next day in local time, the moment expected for challenge deadlines and for the
    /// next sports challenge.
    /// </summary>
    static DateTime Midnight()
    {
        return DateTime.Now.Date.AddDays(1);
    }

    /// <summary>
    /// Starts a football match at the given level, against the AI by default, and scores three
    /// goals for player 1.
    /// </summary>
    void Win(int level = 51, bool p2AI = true)
    {
        StartMatch(GameMode.Football, p2AI, level);
        for (int i = 0; i < 3; i++)
        {
            Goal(1);
        }
    }

    [Fact]
    public void SportsChallengeIsCompletedByGoalsInAMatchPaysAndTheTabCountsDown()
    {
        Start();
        DailySportsChallenge challenge = Data.dailySportsChallenge;
        int character = challenge.rewards[0].characterId;
        Click(Tab + "DetailsButton");
        Assert.Equal("Score 5 goals", TextAt(Tab + "Details/Title"));
        Assert.Equal("0/5", TextAt(Tab + "Details/OnGoing/Status"));
        Assert.Equal("upgrade_icon_" + character, Find<Image>(Tab + "Details/OnGoing/Reward/UpgradeIcon").sprite.name);
        // The challenge needs 5 goals. Preset to 2, it completes on the third goal of this match,
        // which is delivered as the ball entering the Goal1 trigger instead of through Goal.
        challenge.endConditions[0].amountComplete = 2;
        int coins = Data.coins;

        StartMatch(GameMode.Football);
        Goal(1);
        Goal(1);
        Assert.False(Data.waitingForNewLevel);
        Physics2D.DeliverTriggerEnter(Find("Level/ScoreCounter/NewGoalRed/Goal/Goal1"), ScoreCounter.getBall());
        EngineLoop.RunFrames(2);
        Assert.True(Active("GameCanvas/DailySportsChallengePopUp/Panel/CompletedMark"));
        Assert.Equal("5/5", TextAt("GameCanvas/DailySportsChallengePopUp/Panel/Progress"));
        // Completion pays 25 coins and 3 upgrade points for the reward's character, records the
        // challenge id and sets the wait until midnight. The static template's counter stays at 0.
        PlayerDataObject saved = Saved;
        Assert.Equal(coins + 25, saved.coins);
        Assert.Equal(3, saved.characterUpgradePoints[character]);
        Assert.Equal(1, saved.statistics.DailyChallengesCompleted);
        Assert.StartsWith("sports_score_x_goals%", saved.completedDailyChallenges.Single());
        Assert.True(saved.waitingForNewLevel);
        Assert.Equal(Midnight(), saved.newSportsChallengeTime);
        Assert.Equal(0, StaticDataObjects.DailySportsChallenges[0].endConditions[0].amountComplete);

        LoadScene("Menu");
        Click(Tab + "DetailsButton");
        Assert.True(Active(Tab + "Details/Waiting") && !Active(Tab + "Details/OnGoing"));
        Assert.StartsWith("New challenge opens in ", TextAt(Tab + "Details/Waiting/Time/TimeText"));

        // After a second the boxes show the locked and padlock sprites; the completion statistic
        // is 1 and stays 1 after the menu is reloaded.
        Wait(1);
        Assert.Equal("challenge_locked", Find<Image>(Tab + "Boxes/CurrentBox").sprite.name);
        Assert.Equal("challenge_padlock", Find<Image>(Tab + "Boxes/NextBox").sprite.name);
        Assert.Equal(1, Saved.statistics.dailySportsChallengesCompleted);
        LoadScene("Menu");
        Wait(1);
        Assert.Equal(1, Saved.statistics.dailySportsChallengesCompleted);
    }

    [Fact]
    public void SportsChallengeIsRenewedOnlyAfterItsCompletionTimeHasPassed()
    {
        Start();
        DailySportsChallenge first = Data.dailySportsChallenge;
        // A past renew time alone does not replace the challenge while waitingForNewLevel is
        // false.
        Data.newSportsChallengeTime = DateTime.Now.AddDays(-1);
        LoadScene("Menu");
        Assert.Same(first, Data.dailySportsChallenge);

        Data.waitingForNewLevel = true;
        Data.newSportsChallengeTime = DateTime.Now.AddMinutes(1);
        LoadScene("Menu");
        Click(Tab + "DetailsButton");
        Assert.Same(first, Data.dailySportsChallenge);
        Assert.True(Active(Tab + "Details/Waiting"));

        // With the wait on and the time just passed, the open menu replaces the challenge within
        // 1.1 s, clears the wait and shows the new one at 0 progress, also after a reload.
        Data.newSportsChallengeTime = DateTime.Now.AddSeconds(-1);
        Wait(1.1f);
        Assert.NotSame(first, Data.dailySportsChallenge);
        Assert.False(Data.waitingForNewLevel);
        Assert.True(Active(Tab + "Details/OnGoing") && !Active(Tab + "Details/Waiting"));
        Assert.Equal("0/" + Data.dailySportsChallenge.requirement, TextAt(Tab + "Details/OnGoing/Status"));
        LoadScene("Menu");
        Click(Tab + "DetailsButton");
        Assert.Equal("0/" + Data.dailySportsChallenge.requirement, TextAt(Tab + "Details/OnGoing/Status"));
    }

    [Fact]
    public void DailyChallengeSetAtStartIsCompletedByWinsAndShowsItsPopup()
    {
        Start();
        DailyChallenge challenge = Data.dailyChallenge;
        Assert.Equal("daily_win_x_matches%0%0%0", challenge.IdKey());
        Assert.Equal(Midnight(), challenge.deadline);
        Data.waitingForNewLevel = true;
        int coins = Data.coins;
        StartMatch(GameMode.Football);
        Assert.Equal(new[] { "Win 2 football matches against the AI", "0/2", "75" }, new[] { "Description", "Progress", "Prize" }.Select(n => TextAt("GameCanvas/PanelDailyChallengeUI/" + n)));
        // Three goals win the first match, moving progress to 1 of 2; the second win completes it,
        // pays 75 coins and records its id.
        for (int i = 0; i < 3; i++)
        {
            Goal(1);
        }
        Assert.Equal(1, challenge.status);
        Win();
        PlayerDataObject saved = Saved;
        Assert.True(saved.dailyChallenge.completed);
        Assert.Equal(coins + 75, saved.coins);
        Assert.Equal(new[] { challenge.IdKey() }, saved.completedDailyChallenges);
        Assert.Equal("Daily challenge complete!", TextAt("GameCanvas/PanelDailyChallengeUI/Title"));
        Assert.Equal("2/2", TextAt("GameCanvas/PanelDailyChallengeUI/Progress"));
        Assert.Equal("75", TextAt("GameCanvas/PanelDailyChallengeUI/Prize"));
    }

    [Fact]
    public void DailyChallengePicksAvoidRecentOnesAndLockedTemplatesAndWaitForTheDeadline()
    {
        Start(true);
        string[] id = StaticDataObjects.DailyChallenges.Select(c => c.IdKey()).ToArray();
        // The recent list repeats ids 1, 3 and 5 and ends with 0; the next pick is expected to be
        // id 1, appended to the list.
        Data.previousDailyChallenges = new List<string> { id[1], id[3], id[5], id[1], id[3], id[5], id[0] };
        Click("Canvas/MenuHandler/MainMenu/TestingMenu(Clone)/NextMission");
        Assert.Equal(id[1], Data.dailyChallenge.IdKey());
        Assert.Equal(Midnight(), Data.dailyChallenge.deadline);
        Assert.Equal(id[1], Data.previousDailyChallenges.Last());

        // With car 1 opened and id 0 marked completed, the next two picks are the two keys
        // asserted below; sorting makes their order irrelevant.
        Data.openCarIds.Add(1);
        Data.completedDailyChallenges.Add(id[0]);
        string[] picked = new string[2];
        for (int i = 0; i < 2; i++)
        {
            Click("Canvas/MenuHandler/MainMenu/TestingMenu(Clone)/NextMission");
            picked[i] = Data.dailyChallenge.IdKey().Split('%')[0];
        }
        Assert.Equal(new[] { "daily_score_x_goals_without_conceding", "daily_win_with_x" }, picked.OrderBy(k => k));

        // A saved challenge survives a restart until its deadline has passed; after that a
        // different one is picked.
        string current = Data.dailyChallenge.IdKey();
        Gm.SaveGame();
        Restart(true);
        Assert.Equal(current, Data.dailyChallenge.IdKey());
        Data.dailyChallenge.deadline = DateTime.Now.AddMinutes(-1);
        Gm.SaveGame();
        Restart(true);
        Assert.NotEqual(current, Data.dailyChallenge.IdKey());
    }

    [Fact]
    public void DailyChallengeCountsOnlyMatchesMeetingItsRequirements()
    {
        Start();
        Data.waitingForNewLevel = true;
        DailyChallenge challenge = StaticDataObjects.DailyChallenges.First(c => c.descriptionKey == "daily_win_on_x").instantiatedChallenge();
        Data.dailyChallenge = challenge;
        int coins = Data.coins;
        // Of four wins, the first three leave the status at 0: one at level 51, one against a
        // human second player, and one while a daily mission is active. Only the plain level-95
        // win against the AI counts, completing the challenge and paying 60.
        Win(51);
        Win(95, false);
        Gm.currentMission = Gm.GetDailyMission(new DateTime(2024, 3, 5));
        Gm.currentMission.active = true;
        Win(95);
        Assert.Equal(0, challenge.status);
        Gm.currentMission = null;
        Win(95);
        Assert.True(challenge.completed);
        Assert.Equal(coins + 60, Data.coins);
    }

    [Fact]
    public void ConcedingAGoalResetsAChallengeThatForbidsIt()
    {
        Start();
        Data.waitingForNewLevel = true;
        DailyChallenge challenge = StaticDataObjects.DailyChallenges.First(c => c.descriptionKey == "daily_score_x_goals_without_conceding").instantiatedChallenge();
        Data.dailyChallenge = challenge;
        // With the match length overridden to 10, two goals reach status 2. A conceded goal resets
        // the status and every end condition to 0, so the next two goals fall short and the third
        // completes the challenge.
        Gm.overrideMatchLength = 10;
        StartMatch(GameMode.Football);
        Goal(1);
        Goal(1);
        Assert.Equal(2, challenge.status);
        Goal(2);
        Assert.Equal(0, challenge.status);
        Assert.All(challenge.endConditions, c => Assert.Equal(0, c.amountComplete));
        Goal(1);
        Goal(1);
        Assert.False(challenge.completed);
        Goal(1);
        Assert.True(challenge.completed);
    }
}
