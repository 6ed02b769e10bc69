/*
 * Checks the main menu: the onboarding steps, which buttons each phase shows, the exit and sign-in
 * popups, and the development testing menu in development and normal builds. Phase changes are
 * checked on the live Data and, where they must survive, on the save file through Saved. Shown
 * inspects children of MainMenu directly so that hidden elements can be checked, while Active and
 * Find see only active objects.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : GameTest
{
    const string Menu = "Canvas/MenuHandler/";
    const string MainPath = Menu + "MainMenu";
    const string Main = MainPath + "/";

    /// <summary>
    /// transform.Find also reaches inactive children, so this returns false for a hidden element
    /// instead of failing. The path must exist under MainMenu, or the .gameObject access throws.
    /// </summary>
    static bool Shown(string path)
    {
        return Find(MainPath).transform.Find(path).gameObject.activeSelf;
    }

    [Fact]
    public void OnboardingLeadsFromTheFirstMatchToTheFullMenu()
    {
        Start();
        Click(Main + "AnimatedFromBottom/Button1P");
        EngineLoop.RunFrames(2);
        var s = Gm.matchSettings;
        // The first match from the menu uses car 5 and helmet 5 for both sides and level 51,
        // unlike StartMatch, which sets no helmet.
        Assert.Equal(new[] { 5, 5, 5, 5, 51 }, new[] { s.p1Car, s.p2Car, s.p1Helmet, s.p2Helmet, s.level });
        Assert.True(s.p2AIOn && !s.p1AIOn && s.gameMode == Utils.GameMode.Football);
        Click("GameCanvas/TutorialSplash/StartButton");
        for (int i = 0; i < 3; i++)
        {
            Goal(1);
        }
        Wait(4);
        Click("GameCanvas/Drones/RewardNormalDrone/Claim");
        Wait(2);
        // After the first match the Back button stays hidden until the casino drone is started,
        // and the phase is 1 when Back appears.
        Assert.Null(GameObject.Find("GameCanvas/PanelGameOverMenu/Buttons/Back"));
        Click("GameCanvas/Drones/CasinoDrone/MoveBase/CasinoStartButton");
        Assert.Equal(1, Data.gamePhase);
        Click("GameCanvas/PanelGameOverMenu/Buttons/Back");
        EngineLoop.RunFrames(3);

        // Each onboarding step moves the phase on by one. An upgrade purchase gives 2 and shows
        // TutorialPopUp2, the coin button gives 3, and returning from the purchase menu leaves 4
        // saved with the full menu shown.
        Assert.False(Shown("AnimatedFromBottom/Button1P"));
        Click(Main + "AnimatedFromBottom/UpgradeButton");
        Click(Menu + "CharacterUpgradeMenu/Mass/IncreaseButton");
        Assert.Equal(2, Data.gamePhase);
        Click(Menu + "CharacterUpgradeMenu/BackButton");
        Assert.True(Shown("TutorialPopUp2"));
        Click(Main + "CoinMeter/CoinButton/Button");
        Assert.Equal(3, Data.gamePhase);
        Click(Menu + "MainIAPMenu/ReturnButton");

        Assert.Equal(4, Saved.gamePhase);
        Assert.True(Shown("AnimatedFromBottom/Button1P") && Shown("AnimatedFromBottom/CasinoButton"));
    }

    /// <summary>
    /// Each row holds the phase set before the menu loads, space-separated paths that must be
    /// shown, paths that must be hidden, the challenge tab's y position, and the phase after
    /// loading. Phase 3 becomes 4 on load, while 7 stays 7.
    /// </summary>
    [Theory]
    [InlineData(0, "Logo SocialMedia/Panel", "AnimatedFromBottom/UpgradeButton CoinMeter/CoinButton AnimatedFromBottom/CasinoButton", 200, 0)]
    [InlineData(1, "AnimatedFromBottom/UpgradeButton CoinMeter/CoinButton TutorialPopUp1", "AnimatedFromBottom/Button1P AnimatedFromBottom/CasinoButton Logo", 200, 1)]
    [InlineData(2, "AnimatedFromBottom/Button1P AnimatedFromBottom/UpgradeButton CoinMeter/CoinButton AnimatedFromBottom/CasinoButton TutorialPopUp2", "TutorialPopUp1 TutorialPopUp3 Logo", 35, 2)]
    [InlineData(3, "AnimatedFromBottom/Button1P AnimatedFromBottom/UpgradeButton CoinMeter/CoinButton AnimatedFromBottom/CasinoButton", "TutorialPopUp1 TutorialPopUp2 TutorialPopUp3 Logo", 35, 4)]
    [InlineData(7, "AnimatedFromBottom/Button1P AnimatedFromBottom/UpgradeButton CoinMeter/CoinButton AnimatedFromBottom/CasinoButton", "TutorialPopUp1 TutorialPopUp2 TutorialPopUp3 Logo", 35, 7)]
    public void TheMainMenuShowsWhatTheOnboardingPhaseAllows(int phase, string shown, string hidden, float tabY, int phaseAfter)
    {
        StartAtPhase(phase);

        Assert.All(shown.Split(' '), p => Assert.True(Shown(p), p));
        Assert.All(hidden.Split(' '), p => Assert.False(Shown(p), p));
        Assert.Equal(tabY, Find<RectTransform>(Main + "SportsChallengeTab").anchoredPosition.y);
        Assert.Equal(phaseAfter, Data.gamePhase);
    }

    [Fact]
    public void BackOnTheMainMenuAsksBeforeQuitting()
    {
        Start();
        Click(Main + "ExitButton");
        Assert.Equal("Exit game?", Find<Text>(Menu + "ExitPopup/Title").text);
        // Button1 closes the popup without quitting; Button2 confirms the quit.
        Click(Menu + "ExitPopup/Button1");
        Assert.Null(GameObject.Find(Menu + "ExitPopup"));

        Click(Main + "ExitButton");
        Click(Menu + "ExitPopup/Button2");

        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void AFailedSignInShowsTheSorryPopup()
    {
        Start();
        Click(Main + "SocialMedia/Panel/AchievementsButton");

        // Sign-in fails in the test engine, so the Sorry popup appears and askLogin is left false.
        Assert.Equal("Sorry", Find<Text>(Menu + "InfoPopup/Title").text);
        Assert.Equal("Cannot sign in to the game service.", Find<Text>(Menu + "InfoPopup/Description").text);
        Assert.False(Data.askLogin);
        Click(Menu + "InfoPopup/Button1");
        Assert.Null(GameObject.Find(Menu + "InfoPopup"));
    }

    [Fact]
    public void TheDevelopmentMenuButtonsDoWhatTheySay()
    {
        Start(true);
        const string T = Main + "TestingMenu(Clone)/";
        // In a development build MoreGames opens no URL, unlike the normal-build test below.
        Click(Main + "SocialMedia/Panel/MoreGamesButton");
        Assert.DoesNotContain(Log, l => l.StartsWith("Application.OpenURL"));
        Click(T + "DecreaseCoins");
        Click(T + "AddCoins");
        Assert.Equal(1001, Saved.coins);
        Wait(1);
        // The plus-coins text appears a second after the change and shows the same 1001.
        Assert.Equal("+1001", Find<Text>(Main + "CoinMeter/PlusCoins").text);
        Click(T + "IncreaseOnBoarding");
        Click(T + "IncreaseOnBoarding");
        // Two IncreaseOnBoarding clicks from a fresh save reach phase 2 and are saved;
        // ResetOnBoarding saves 0.
        Assert.Equal(2, Saved.gamePhase);
        Click(T + "ResetOnBoarding");
        Assert.Equal(0, Saved.gamePhase);
        Click(T + "IncreaseOverride");
        Assert.Equal("Match length 1", TextAt(T + "OverrideText"));
        Click(T + "ResetOverride");
        Assert.Equal("Match length Disabled", TextAt(T + "OverrideText"));
        Click(T + "OpenAll");
        // OpenAll opens cars 1 to 5 and nine levels and sets every upgrade entry to 300 points.
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Data.openCarIds.OrderBy(i => i));
        Assert.Equal(9, Data.openLevelIds.Count);
        Assert.All(Saved.characterUpgradePoints.Values, p => Assert.Equal(300, p));
        Click(T + "RemoveUpgradePoints");
        Assert.All(Saved.characterUpgradePoints.Values, p => Assert.Equal(0, p));
        // The live mass level is raised first so that OpenBasic must reset it to 0 in the save.
        // OpenBasic also leaves only car 5, level 51 and 100 points per entry.
        Data.massLevels[4] = 3;
        Click(T + "OpenBasic");
        Assert.Equal(new[] { 5 }, Saved.openCarIds);
        Assert.Equal(new[] { 51 }, Saved.openLevelIds);
        Assert.Equal(0, Saved.massLevels[4]);
        Assert.All(Saved.characterUpgradePoints.Values, p => Assert.Equal(100, p));
        string challenge = Data.dailyChallenge.descriptionKey;
        Click(T + "NextMission");
        Assert.NotEqual(challenge, Data.dailyChallenge.descriptionKey);
        Click(T + "ChangeLanguage");
        EngineLoop.RunFrames(3);
        // Changing the language reloads the menu, so the label is read after three more frames.
        Assert.Equal("Language: German", Find<Text>(Main + "TestingMenu(Clone)/LanguageText").text);
        MainMenu menu = Find<MainMenu>(MainPath);
        Click(T + "ReloadScene");
        EngineLoop.RunFrames(3);
        // ReloadScene must build a new MainMenu component, not reuse the old one.
        Assert.NotSame(menu, Find<MainMenu>(MainPath));
        Click(T + "HideDebug");
        Assert.Null(GameObject.Find(T + "OpenAll"));
    }

    [Fact]
    public void TheDevelopmentMenuDoesNothingOutsideADevelopmentBuild()
    {
        // Without the development flag the testing menu is never created.
        Start();
        MainMenu menu = Find<MainMenu>(MainPath);
        Assert.Null(Find(MainPath).transform.Find("TestingMenu(Clone)"));
        string challenge = Data.dailyChallenge.descriptionKey;
        Click(Main + "SocialMedia/Panel/MoreGamesButton");
        Click(Main + "SocialMedia/Panel/FacebookButton");
        // Both social buttons log their OpenURL calls.
        Assert.Contains("Application.OpenURL: market://search?q=pub:Pribevik+Ltd.", Log);
        Assert.Contains("Application.OpenURL: https://www.facebook.com/page/251580915244851/", Log);

        // Calling the development methods directly must have no effect outside a development
        // build: coins stay 200, only car 5 and two levels are open, the MainMenu object is
        // unchanged and the daily challenge stays the same.
        menu.OpenAllCarsLevelsHelmets();
        menu.OpenBasicCarsLevelsHelmets();
        menu.AddCoins();
        menu.DecreaseCoins();
        menu.ChangeLanguage();
        menu.CreateNextDailyMission();
        EngineLoop.RunFrames(3);

        Assert.Equal(200, Saved.coins);
        Assert.Equal(new[] { 5 }, Saved.openCarIds);
        Assert.Equal(2, Saved.openLevelIds.Count);
        Assert.Same(menu, Find<MainMenu>(MainPath));
        Assert.Equal(challenge, Data.dailyChallenge.descriptionKey);
    }
}
