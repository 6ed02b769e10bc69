/*
 * Drives the game through its test harness and checks three outcomes. The first is the achievement
 * progress lines logged while the social service refuses every report. The second is the car and
 * level unlocks saved after a match. The third is label text after a language switch and again
 * after a restart.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;

public class AchievementLanguageTests : GameTest
{
    [Fact]
    public void SetAchievementValueReportsEachAchievementsProgressToTheRefusingService()
    {
        Start();
        // Seeds the won-matches count before the three goals below. The log must then show 100%
        // for one achievement and 11% for the other.
        Data.statistics.footballMatchesWon = 10;
        StartMatch(GameMode.Football);
        Goal(1);
        Goal(1);
        Goal(1);
        Assert.Contains("Achievement ACHIEVEMENT_ID_SOCCER_HOBBYIST progress 100%: not reported (not signed in)", Log);
        Assert.Contains("Achievement ACHIEVEMENT_ID_SOCCER_PROFESSIONAL progress 11%: not reported (not signed in)", Log);
        // Exactly two log lines may start with "Achievement ", so no other achievement may be
        // reported in this match.
        Assert.Equal(2, Log.Count(l => l.StartsWith("Achievement ")));
    }

    [Fact]
    public void GameEndUnlocksExactlyTheItemsWhoseAchievementConditionsAreMet()
    {
        Start();
        // One completed mission is already on record before the match. Together with the three
        // helmet hits below, this must unlock exactly cars 3 and 5 and levels 51, 95 and 96.
        Data.statistics.MissionCompleted = 1;
        StartMatch(GameMode.Classic, true, 1);
        for (int i = 0; i < 3; i++)
        {
            Hit("CarP2/Helmet", "CarP1/Body");
            Wait(2.1f);
        }
        PlayerDataObject saved = Saved;
        // Both id sets are sorted before comparing, so the order in which the save stored them
        // does not matter.
        Assert.Equal(new[] { 3, 5 }, saved.openCarIds.OrderBy(id => id));
        Assert.Equal(new[] { 51, 95, 96 }, saved.openLevelIds.OrderBy(id => id));
        Assert.Contains("Analytics event Item Unlocked {categories=Achievement, Type=Car, value=3}", Log);
        Assert.Contains("Analytics event Item Unlocked {categories=Achievement, Type=Level, value=96}", Log);
    }

    [Fact]
    public void ChangingTheLanguageRefreshesLabelsWithTheirFormattedStrings()
    {
        const string tab = "Canvas/MenuHandler/MainMenu/SportsChallengeTab/DailySportsChallenge/";
        Start(true);
        Click(tab + "DetailsButton");
        Text title = Find<Text>(tab + "Details/Title");
        Assert.Equal("Score 5 goals", title.text);
        // The same Text object read before the switch is read again, so its text must change in
        // place, without a new lookup.
        Program.Click("Canvas/MenuHandler/MainMenu/TestingMenu(Clone)/ChangeLanguage");
        Assert.Equal("Schieße 5 Tore", title.text);

        // After Restart the label is looked up anew and must still be German, so the language
        // choice outlasts the restart.
        Restart();
        Click(tab + "DetailsButton");
        Assert.Equal("Schieße 5 Tore", Find<Text>(tab + "Details/Title").text);
    }
}
