/*
 * Walks the menu screens from the main menu through car selection into a match, for one player,
 * two players, King of the Hill, the daily Superstar mission and multiplayer. Each test checks the
 * match settings the screens leave in GameManager and the scene or cars created from them. The
 * game-over Setup and Back buttons are followed to check where they lead. Car lists are widened on
 * the live Data before the selection screen opens, so the Next and Previous buttons have cars to
 * move between.
 */
using System;
using System.Collections;
using System.Linq;
using Serializer;
using UnityEngine;
using Utils;
using Xunit;

public class MenuScreenTests : GameTest
{
    const string Menu = "Canvas/MenuHandler/";
    const string Main = Menu + "MainMenu/AnimatedFromBottom/";
    const string Cars = Menu + "CarSelectionMenu/";

    /// <summary>
    /// The order p1Car, p2Car, p1Helmet, p2Helmet, level matches the expected arrays below and the
    /// pool order in the Superstar test.
    /// </summary>
    int[] Settings()
    {
        GameManager.MatchSettings s = Gm.matchSettings;
        return new[] { s.p1Car, s.p2Car, s.p1Helmet, s.p2Helmet, s.level };
    }

    void Play(string button)
    {
        // The extra frames let the scene started by the button finish loading.
        Click(button);
        EngineLoop.RunFrames(3);
    }

    [Fact]
    public void OnePlayerPicksACarAndPlaysFootballAgainstTheAi()
    {
        StartAtPhase(4);
        // Opening car 2 gives Next a second car. The chosen car is saved as 5, with level 0, no
        // helmets and car 0 for the AI opponent.
        Data.openCarIds.Add(2);
        Click(Main + "Button1P");
        Assert.Equal("Sports Car", TextAt(Cars + "P1Car/Name"));
        Assert.False(Active(Cars + "P2Car") || Active(Cars + "MultiplayerModes"));
        Click(Cars + "P1Car/NextButton");
        Assert.Equal("Formula", TextAt(Cars + "P1Car/Name"));
        Play(Cars + "PlayButton");

        Assert.Equal(new[] { 5, 0, -1, -1, 0 }, Settings());
        Assert.True(Gm.matchSettings.p2AIOn && Gm.matchSettings.gameMode == GameMode.Football);
        Click("GameCanvas/TutorialSplash/StartButton");
        Assert.IsType<FootballScene>(Find<BaseScene>("SceneManager"));
        Assert.Equal(5, Find<CarBehavior>("CarP1").id);
    }

    [Fact]
    public void TwoPlayerClassicEndsInTheEndMenuWhoseSetupLeadsBackToTheScreens()
    {
        StartAtPhase(4);
        Data.openCarIds.UnionWith(new[] { 1, 2 });
        Click(Main + "Button2P");
        // The two-player mode screen has no King of the Hill button.
        Assert.False(Active(Menu + "ModeSelection2PMenu/KothButton"));
        Click(Menu + "ModeSelection2PMenu/ClassicButton");
        // With cars 1 and 2 opened, P1 Previous and P2 Next leave cars 5 and 2.
        Click(Cars + "P1Car/PreviousButton");
        Click(Cars + "P2Car/NextButton");
        Play(Cars + "PlayButton");

        Assert.Equal(new[] { 5, 2, -1, -1, 0 }, Settings());
        Assert.False(Gm.matchSettings.p2AIOn);
        Click("GameCanvas/TutorialSplash/StartButton");
        Assert.Equal(new[] { 5, 2 }, new[] { Find<CarBehavior>("CarP1").id, Find<CarBehavior>("CarP2").id });
        for (int i = 0; i < 3; i++)
        {
            // Each round waits 2.1 s and then has CarP1's body hit CarP2's helmet. After three
            // such hits the game-over menu is still hidden; another 2.1 s shows it.
            Wait(2.1f);
            Hit("CarP2/Helmet", "CarP1/Body");
        }
        Assert.False(Active("GameCanvas/PanelGameOverMenu"));
        Wait(2.1f);
        Assert.True(Active("GameCanvas/PanelGameOverMenu/Buttons/Retry") && Active("GameCanvas/PanelGameOverMenu/Buttons/Back"));
        Play("GameCanvas/PanelGameOverMenu/Buttons/Setup");

        Assert.Equal("Sports Car", TextAt(Cars + "P2Car/Name"));
        Click(Cars + "BackButton");
        Assert.True(Active(Menu + "ModeSelection2PMenu/ClassicButton"));
    }

    [Fact]
    public void KingOfTheHillSetupOpensTheOnePlayerModeScreenAndBackEndsInTheMainMenu()
    {
        StartAtPhase(4);
        StartMatch(GameMode.Koth, true, 1);
        // One helmet hit ends the King of the Hill match after 2.1 s. Setup and then Back lead to
        // the one-player mode screen, where the choice shows no P2 car.
        Hit("CarP1/Helmet", "CarP2/Body");
        Wait(2.1f);
        Play("GameCanvas/PanelGameOverMenu/Buttons/Setup");
        Click(Cars + "BackButton");
        Click(Menu + "ModeSelectionMenu/KothButton");
        Assert.False(Active(Cars + "P2Car"));
        Play(Cars + "PlayButton");

        Assert.Equal(new[] { 5, 0, -1, -1, 0 }, Settings());
        Click("GameCanvas/TutorialSplash/StartButton");
        Assert.IsType<KothScene>(Find<BaseScene>("SceneManager"));
        Hit("CarP1/Helmet", "CarP2/Body");
        Wait(2.1f);
        Play("GameCanvas/PanelGameOverMenu/Buttons/Back");
        Assert.True(Active(Main + "Button1P"));
    }

    [Fact]
    public void SuperstarStadiumShowsTodaysMissionAndPlaysItFromItsPools()
    {
        StartAtPhase(4);
        // The expected mission is computed from the current date, the same way the menu gets it.
        Mission today = Gm.GetDailyMission(DateTime.Now);
        const string S = Menu + "SuperstarStadiumMenu/";
        Click(Main + "SuperstarButton");
        Assert.Equal(today.missionName, TextAt(S + "MissionName"));
        Assert.Equal(LocalizationManager.Instance.GetFormattedString(today.missionDescription, today.missionDescriptionReplaceStrings ?? new string[0]), TextAt(S + "MissionDescription"));
        Assert.False(Active(S + "Completed"));
        Click(S + "BackButton");
        // Adding the mission's dayOffset to the completed list shows the Completed marker when the
        // screen is opened again.
        Data.completedDailyMissions.Add(today.dayOffset);
        Click(Main + "SuperstarButton");
        Assert.True(Active(S + "Completed"));
        Play(S + "PlayButton");

        Assert.True(Gm.currentMission.active && Gm.currentMission.dayOffset == today.dayOffset);
        Assert.Equal(today.gameMode, Gm.matchSettings.gameMode);
        int[] s = Settings();
        ArrayList[] pools = { today.carPoolP1, today.carPoolP2, today.helmetPoolP1, today.helmetPoolP2, today.levelPool };
        // Each setting must come from its own pool of the mission: cars, helmets and level.
        Assert.All(Enumerable.Range(0, 5), i => Assert.Contains(s[i], pools[i].Cast<int>()));
        Click("GameCanvas/TutorialSplash/StartButton");
        // The spawned P1 car and the arena must use the drawn car and level.
        Assert.Equal(new[] { s[0], s[4] }, new[] { Find<CarBehavior>("CarP1").id, Find<Arena>("Level").id });
    }

    [Fact]
    public void MultiplayerCarSelectionSetsTheModeAndStartsOnTheStarterStadium()
    {
        StartAtPhase(4);
        Data.openCarIds.Add(3);
        // Multiplayer shows a single car choice. After the football mode and the Next car, the
        // settings keep car 5 and level 51 with no AI on either side, and the mode is set to
        // multiplayer football.
        Click(Main + "MultiplayerButton");
        Assert.False(Active(Cars + "P2Car"));
        Click(Cars + "MultiplayerModes/FootballButton");
        Click(Cars + "P1Car/NextButton");
        Play(Cars + "PlayButton");

        Assert.Equal(new[] { 5, 0, -1, -1, 51 }, Settings());
        GameManager.MatchSettings m = Gm.matchSettings;
        Assert.True(m.gameMode == GameMode.Multiplayer && !m.p1AIOn && !m.p2AIOn);
        Assert.Equal(GameManager.MultiplayerMode.Football, Gm.multiplayerSettings.multiplayerMode);
        Assert.IsType<FootballScene>(Find<BaseScene>("SceneManager"));
    }
}
