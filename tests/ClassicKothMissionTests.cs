/*
 * Plays classic, king-of-the-hill, football and daily-mission matches through the harness. It
 * delivers helmet hits and collisions and advances game time, then checks scoring text, round end,
 * enemy spawns, sudden death, coin pay-outs, difficulty, mission state and saved statistics.
 * Helpers find a living player-two car, start matches from a promotion entry or from a date's
 * daily mission, and play a king-of-the-hill game to a chosen number of smashes. Tests chain these
 * with Hit and Wait and read both live Data and Saved data.
 */
using System;
using System.Linq;
using Serializer;
using UnityEngine;
using Utils;
using Xunit;

public class ClassicKothMissionTests : GameTest
{
    const string ClassicUi = "GameCanvas/PanelClassicModeUI/";

    static string Enemy()
    {
        // Returns the name of the first living player-two car among all CarBehavior objects; paths
        // such as "/Helmet" are appended to it. First throws if no such car is alive.
        return UnityEngine.Object.FindObjectsOfType<CarBehavior>().First(c => c.GetPlayer() == 2 && c.alive).name;
    }

    void Promotion(int id)
    {
        // Runs the first button delegate of the promotion item with this id, which throws if no
        // item has it. Three frames then pass before the tutorial splash's start button is
        // clicked.
        PromotionData.PromotionItems.First(i => i.id == id).btn1Delegate(null);
        EngineLoop.RunFrames(3);
        Click("GameCanvas/TutorialSplash/StartButton");
    }

    /// <summary>
    /// Starts a king-of-the-hill match on level 1 and smashes the current enemy's helmet the given
    /// number of times, 1.1 s apart. It then ends with player one's helmet hit by an enemy body, so
    /// with 0 smashes only that last hit happens.
    /// </summary>
    void KothGame(int smashes)
    {
        StartMatch(GameMode.Koth, true, 1);
        for (int i = 0; i < smashes; i++)
        {
            Hit(Enemy() + "/Helmet", "CarP1/Body");
            Wait(1.1f);
        }
        Hit("CarP1/Helmet", Enemy() + "/Body");
    }

    Mission StartMission(DateTime date)
    {
        // The mission is marked active and made current on Gm before the match starts. Its mode is
        // then played on the first level of its pool. The live Mission object is returned, so
        // tests can watch completed and Failed change.
        Mission mission = Gm.GetDailyMission(date);
        mission.active = true;
        Gm.currentMission = mission;
        StartMatch(mission.gameMode, true, (int)mission.levelPool[0]);
        return mission;
    }

    [Fact]
    public void ClassicMatchFromThePromotionIsPlayedRoundByRoundToTheMatchLength()
    {
        Start();
        Promotion(12);
        Hit("CarP2/Helmet", "CarP1/Body");
        Assert.Equal("Blue scores!", TextAt(ClassicUi + "ScoreText"));
        Assert.True(Active(ClassicUi + "P1GrayStars/Star1"));
        Wait(2.1f);
        // Player one's helmet is struck by a raw collision and player two's by a hit in the same
        // round, and the round must score a tie.
        Physics2D.DeliverCollisionEnter(Find("CarP1/Helmet"), Find("CarP2/Body"));
        Hit("CarP2/Helmet", "CarP1/Body");
        Assert.Equal("Tie!", TextAt(ClassicUi + "ScoreText"));
        Wait(2.1f);
        Hit("CarP1/Helmet", "CarP2/Body");
        Assert.Equal("Red scores!", TextAt(ClassicUi + "ScoreText"));
        Assert.True(Active(ClassicUi + "P2GrayStars/Star5"));
        // After blue 1, a tie and red 1, two more blue points give blue three points and the
        // match.
        for (int i = 0; i < 2; i++)
        {
            Wait(2.1f);
            Hit("CarP2/Helmet", "CarP1/Body");
        }
        Assert.Equal("Blue wins!", TextAt(ClassicUi + "WinText"));
        Wait(3);
        Assert.True(Find<BaseScene>("SceneManager").roundOver);
        Assert.Equal(1, Saved.statistics.GamesPlayed1PScore);
        // The match counts once as a one-player score game and is not counted as flawless.
        Assert.Equal(0, Saved.statistics.FlawlessVictories);
    }

    [Fact]
    public void OnlyAPartOfAnotherLivingCarSmashesAHelmetOncePerRound()
    {
        StartAtSpecialOffer(GameMode.Classic, 1);
        Click("GameCanvas/SpecialOfferSplash/Close");
        BaseScene scene = Find<BaseScene>("SceneManager");
        // A helmet touching the other car's helmet, or its own car's body, must not end the round.
        Hit("CarP2/Helmet", "CarP1/Helmet");
        Hit("CarP2/Helmet", "CarP2/Body");
        Assert.False(scene.roundOver);
        // A tyre of the other car does count. Afterwards only blue's star is on, so the second
        // helmet hit in the same round scored nothing for red.
        Hit("CarP2/Helmet", "CarP1/TyreFront");
        Hit("CarP1/Helmet", "CarP2/Body");
        Assert.True(scene.roundOver);
        Assert.True(Active(ClassicUi + "P1GrayStars/Star1"));
        Assert.False(Active(ClassicUi + "P2GrayStars/Star5"));
    }

    [Fact]
    public void KingOfTheHillFromThePromotionPaysByScoreAndSavesTheStatistics()
    {
        Start();
        int coins = Data.coins;
        Promotion(14);
        int unicorns = 0;
        // Each pass smashes the current enemy's helmet and then strikes player one's helmet with
        // that enemy's body; the round must survive all three passes.
        for (int i = 0; i < 3; i++)
        {
            string enemy = Enemy();
            // Enemies with helmet id 25 are tallied here, because the saved UnicornsKilled must
            // equal that tally.
            unicorns += Find<HelmetBehavior>(enemy + "/Helmet").helmetID == 25 ? 1 : 0;
            Hit(enemy + "/Helmet", "CarP1/Body");
            Hit("CarP1/Helmet", enemy + "/Body");
            Wait(1.1f);
        }
        Assert.False(Find<BaseScene>("SceneManager").roundOver);
        Hit("CarP1/Helmet", Enemy() + "/Body");

        Assert.True(Find<BaseScene>("SceneManager").roundOver);
        // A score of 3 pays 3 coins and sets KotAverageScore to 3. HelmetSmashed reads 4 after the
        // three smashes and the final hit, and difficulty ends at 2.
        Assert.Equal(coins + 3, Saved.coins);
        Statistics stats = Saved.statistics;
        Assert.Equal(new[] { 1, 4, unicorns }, new[] { stats.GamesPlayed1PKot, stats.HelmetSmashed, stats.UnicornsKilled });
        Assert.Equal(3f, stats.KotAverageScore);
        Assert.Equal(2, Saved.gameDifficulty);
    }

    [Fact]
    public void KingOfTheHillEnemiesSpawnOnTheIntervalAtFreeSpawnPositionsOnly()
    {
        Start();
        StartMatch(GameMode.Koth, true, 1);
        Assert.Equal(new Vector3(200f, 0f, 0f), Find("CarP2").transform.position);
        Wait(9.9f);
        Assert.False(Active("CarP2-2"));
        Wait(20.2f);
        // Positions are sorted by x on both sides, so only the set of free spawn positions must
        // match, not the spawn order; none had spawned by 9.9 s, three have by 30.1 s.
        Vector3[] spawned = new[] { "CarP2-2", "CarP2-3", "CarP2-4" }.Select(n => Find(n).transform.position).ToArray();
        Assert.Equal(Find<Arena>("Level").freeSpawnPositions.OrderBy(p => p.x), spawned.OrderBy(p => p.x));
        // Ten more seconds bring no fourth spawn while every free position is held. Smashing
        // CarP2-3 frees its spot, and CarP2-5 must appear exactly there.
        Wait(10);
        Assert.False(Active("CarP2-5"));
        Hit("CarP2-3/Helmet", "CarP1/Body");
        Wait(2.1f);
        Assert.Equal(spawned[1], Find("CarP2-5").transform.position);
    }

    [Fact]
    public void SuddenDeathFollowsTheRoundSettingsOfEachMode()
    {
        Start();
        StartMatch(GameMode.Football);
        // Football shows no sudden death even after 31 s.
        Wait(31);
        Assert.False(Active("Level/SuddenDeath"));
        StartMatch(GameMode.Classic, true, 1);
        // Classic turns it on between 29.9 s and 30.1 s, and a point followed by 2.1 s turns it
        // off again.
        Wait(29.9f);
        Assert.False(Active("Level/SuddenDeath"));
        Wait(0.2f);
        Assert.True(Active("Level/SuddenDeath"));
        Hit("CarP2/Helmet", "CarP1/Body");
        Wait(2.1f);
        Assert.False(Active("Level/SuddenDeath"));

        // In king of the hill, after a smash at 30.1 s, sudden death must be on at +0.9 s, off at
        // +1.1 s, still off at +9.9 s and on again at +10.1 s. Its own object hitting player one's
        // helmet ends the round.
        StartMatch(GameMode.Koth, true, 1);
        Wait(30.1f);
        Hit("CarP2/Helmet", "CarP1/Body");
        Wait(0.9f);
        Assert.True(Active("Level/SuddenDeath"));
        Wait(0.2f);
        Assert.False(Active("Level/SuddenDeath"));
        Wait(8.8f);
        Assert.False(Active("Level/SuddenDeath"));
        Wait(0.2f);
        Assert.True(Active("Level/SuddenDeath"));
        Hit("CarP1/Helmet", "Level/SuddenDeath");
        Assert.True(Find<BaseScene>("SceneManager").roundOver);
    }

    [Fact]
    public void KingOfTheHillCoinThresholdsAndDifficultyRule()
    {
        Start();
        Data.gameDifficulty = 5;
        int coins = Data.coins;
        KothGame(0);
        // Starting from difficulty 5, a score of 0 pays 1 coin and drops difficulty to 4.
        // Assertions are cumulative, so 1 smash adds 2 more (3 total) and keeps 4.
        Assert.Equal(new[] { coins + 1, 4 }, new[] { Data.coins, Data.gameDifficulty });
        KothGame(1);
        Assert.Equal(new[] { coins + 3, 4 }, new[] { Data.coins, Data.gameDifficulty });
        KothGame(5);
        // Five smashes add 4 more (7 total) and raise difficulty to 5. The average score is (0 + 1
        // + 5) / 3 = 2.
        Assert.Equal(new[] { coins + 7, 5 }, new[] { Data.coins, Data.gameDifficulty });
        Assert.Equal(2f, Data.statistics.KotAverageScore);
        // At difficulty 10 a score of 2 leaves it at 10.
        Data.gameDifficulty = 10;
        KothGame(2);
        Assert.Equal(10, Saved.gameDifficulty);
    }

    [Fact]
    public void DailyMissionCompletedInAMatchPaysItsRewardOnlyTheFirstTime()
    {
        Start();
        int coins = Data.coins;
        DateTime date = new DateTime(2024, 3, 7);
        for (int game = 0; game < 2; game++)
        {
            // The same date's mission is started twice, and completed must read false again at the
            // start of the second game.
            Mission mission = StartMission(date);
            for (int i = 0; i < 5; i++)
            {
                Assert.False(mission.completed);
                Hit(Enemy() + "/Helmet", "CarP1/Body");
                Wait(1.1f);
            }
            Assert.True(mission.completed);
            Assert.True(Find<BaseScene>("SceneManager").roundOver);
            Assert.Contains(96, Saved.openLevelIds);
            Wait(2.1f);
            Assert.False(Active("GameCanvas/PanelGameOverMenu/Buttons"));
            Program.Key("Escape");
            EngineLoop.RunFrames(3);
            Assert.True(Active("Canvas/MenuHandler/MainMenu"));
        }
        // The 100-coin mission reward is paid only once. Each game also pays 4, the same as a
        // five-smash king-of-the-hill game above: coins + 100 + 4 + 4.
        Assert.Equal(coins + 100 + 4 + 4, Saved.coins);
        // The date's offset is saved a single time, while the MissionCompleted statistic counts
        // both games.
        Assert.Equal(new[] { Gm.MissionOffsetForDate(date) }, Saved.completedDailyMissions.ToArray());
        Assert.Equal(2, Saved.statistics.MissionCompleted);
    }

    [Fact]
    public void MissionsFailOnTheirLossConditions()
    {
        Start();
        int coins = Data.coins;
        // The mission fails once player one's helmet is hit after scoring, shows "Whoops!", and
        // the round ends 2.1 s later.
        Mission flawless = StartMission(new DateTime(2024, 3, 6));
        Hit("CarP2/Helmet", "CarP1/Body");
        Wait(2.1f);
        Hit("CarP1/Helmet", "CarP2/Body");
        Assert.True(flawless.Failed());
        Assert.Equal("Whoops!", TextAt(ClassicUi + "ScoreText"));
        Wait(2.1f);
        Assert.True(Find<BaseScene>("SceneManager").roundOver);

        Mission survive = StartMission(new DateTime(2024, 3, 3));
        Wait(1);
        Hit(Enemy() + "/Helmet", "CarP1/Body");
        Wait(1.1f);
        Hit("CarP1/Helmet", Enemy() + "/Body");
        Assert.False(survive.completed);
        // Across both failed missions only 2 coins are added and no completed mission is saved.
        Assert.Equal(coins + 2, Saved.coins);
        Assert.Empty(Saved.completedDailyMissions);
    }

    [Fact]
    public void CollectMissionIsWonByCollectingItsItemsOneAtATime()
    {
        Start();
        Mission collect = StartMission(new DateTime(2024, 3, 4));
        Vector3[] line = StaticDataObjects.CollectableLayouts[collect.collectableLayouts[0]];
        // The item must sit at layout point i modulo the layout length. With 3 points and 5
        // required, the positions run 0, 1, 2, 0, 1.
        for (int i = 0; i < collect.endConditions[0].amountRequired; i++)
        {
            Assert.False(collect.completed);
            GameObject item = Find("Collectable");
            Assert.Equal(line[i % line.Length], item.transform.position);
            Physics2D.DeliverTriggerEnter(item, Find("CarP1/Body"));
            // Body and tyre enter the same item before one frame runs, yet the count rises by
            // exactly one.
            Physics2D.DeliverTriggerEnter(item, Find("CarP1/TyreFront"));
            EngineLoop.Frame();
            Assert.Equal(i + 1, collect.endConditions[0].amountComplete);
        }
        Assert.True(Find<BaseScene>("SceneManager").roundOver);
        Assert.False(Active("Collectable"));
        Assert.Contains(collect.dayOffset, Saved.completedDailyMissions);
    }

    [Fact]
    public void SurvivalMissionIsWonByOutlastingTheClock()
    {
        Start();
        Mission survive = StartMission(new DateTime(2024, 3, 3));
        // The mission is checked half a second before and half a second after its win time. For a
        // win time of 30 that is 29.5 s and 30.5 s.
        Wait(survive.roundSettingsOverride.winTime - 0.5f);
        Assert.False(survive.completed);
        Wait(1);
        Assert.True(survive.completed);
        Assert.Contains(survive.dayOffset, Saved.completedDailyMissions);
    }

    [Fact]
    public void DailyMissionIsTheSameForADateAndTheTypesCycleDayByDay()
    {
        Start();
        // The summary joins mode, description, invisible-helmet flag, replace strings, level pool,
        // player-two car pool and end conditions, so two equal summaries mean equal missions in
        // all these fields.
        Func<Mission, string> summary = m => string.Join("|", m.gameMode, m.missionDescription, m.useInvisibleHelmetForP2,
            string.Join(",", m.missionDescriptionReplaceStrings ?? new string[0]), string.Join(",", m.levelPool.ToArray()),
            string.Join(",", m.carPoolP2.ToArray()), string.Join(",", m.endConditions.Select(c => c.type + ":" + c.amountRequired)));
        DateTime date = new DateTime(2024, 3, 7);
        string first = summary(Gm.GetDailyMission(date));
        UnityEngine.Random.InitState(99);
        // Reseeding Random and moving 20 hours later on the same day must give the same mission,
        // so it depends on the date alone.
        Assert.Equal(first, summary(Gm.GetDailyMission(date.AddHours(20))));
        Assert.StartsWith("Koth|mission_smash_x|False|5|", first);
        Assert.EndsWith("|KothScore:5", first);

        string[] week = Enumerable.Range(0, 7).Select(d => summary(Gm.GetDailyMission(date.AddDays(d)))).ToArray();
        // Over seven consecutive days the first three summary fields, mode, description and helmet
        // flag, must give seven different combinations.
        Assert.Equal(7, week.Select(s => string.Join("|", s.Split('|').Take(3))).Distinct().Count());

        Mission christmas = Gm.GetDailyMission(new DateTime(2024, 12, 25));
        // The mission for that fixed date must pay a reward value of 300 and require 10.
        Assert.Equal(new[] { 300, 10 }, new[] { christmas.rewards[0].value, christmas.endConditions[0].amountRequired });
    }
}
