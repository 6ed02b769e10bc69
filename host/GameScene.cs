// The "Game" scene as the editor saves it: the "SceneManager" object with the Loader, and the game canvas with
// GameUI, its panels, controls, popups, the coin meter and the drones. Drive buttons press on click; each side's
// Release button lets go of its drive and jump buttons.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Build is the only public entry; each private helper makes one panel or group and either returns
/// it or stores it into GameUI fields itself, as GameOverMenu does.
/// </summary>
public static class GameScene
{
    public static void Build()
    {
        GameObject manager = new GameObject(Loader.SCENE_MANAGER_NAME);
        // The manager is inactive while the Loader is added, so Unity holds Loader's Awake and
        // OnEnable until the manager is activated at the end of Build.
        manager.SetActive(false);
        manager.AddComponent<Loader>();

        GameObject canvas = Ui.Obj("GameCanvas", (Transform)null, false);
        RectTransform canvasRect = canvas.GetComponent<RectTransform>();
        // The position is half the size on each axis (640 = 1280 / 2, 360 = 720 / 2), the same
        // canvas setup as MenuScene uses.
        canvasRect.position = new Vector3(640, 360, 0);
        canvasRect.sizeDelta = new Vector2(1280, 720);
        GameUI ui = canvas.AddComponent<GameUI>();

        ui.panel1PControls = Ui.Obj("Panel1PControls", canvas);
        // An empty prefix gives the buttons the plain names Left, Right, Release and Jump; the
        // returned Jump object is what GameUI keeps as P1SingleJump.
        ui.P1SingleJump = Controls(ui.panel1PControls, "", ui.OnBtnDownP1Left, ui.OnBtnDownP1Right, ui.OnBtnDownP1Up, () => ReleaseP1(ui));
        Ui.Btn("Pause", ui.panel1PControls, ui.OnClickPause);
        ui.onBoardingTutorialObjects = new[] { Ui.Img("OnBoardingArrows", ui.panel1PControls).gameObject };

        ui.panel2PControls = Ui.Obj("Panel2PControls", canvas);
        // Prefixes keep the two sets apart: "P1Left" through "P1Jump" drive player one's handlers
        // and "P2Left" through "P2Jump" player two's, each set with its own Release.
        ui.P1Jump = Controls(ui.panel2PControls, "P1", ui.OnBtnDownP1Left, ui.OnBtnDownP1Right, ui.OnBtnDownP1Up, () => ReleaseP1(ui));
        ui.P2Jump = Controls(ui.panel2PControls, "P2", ui.OnBtnDownP2Left, ui.OnBtnDownP2Right, ui.OnBtnDownP2Up, () => ReleaseP2(ui));
        Ui.Btn("Pause", ui.panel2PControls, ui.OnClickPause);

        ui.panelMultiplayerControlsBlue = Ui.Obj("PanelMultiplayerControlsBlue", canvas, false);
        // Both multiplayer panels, blue and red, are wired to player one's handlers, and their
        // returned Jump objects are discarded.
        Controls(ui.panelMultiplayerControlsBlue, "", ui.OnBtnDownP1Left, ui.OnBtnDownP1Right, ui.OnBtnDownP1Up, () => ReleaseP1(ui));
        ui.panelMultiplayerControlsRed = Ui.Obj("PanelMultiplayerControlsRed", canvas, false);
        Controls(ui.panelMultiplayerControlsRed, "", ui.OnBtnDownP1Left, ui.OnBtnDownP1Right, ui.OnBtnDownP1Up, () => ReleaseP1(ui));

        ui.panelClassicModeUI = ClassicPanel(canvas);
        ui.panelKothModeUI = Ui.Obj("PanelKothModeUI", canvas);
        ui.panelMissionModeUI = Ui.Obj("PanelMissionModeUI", canvas, false);
        // MissionModeUI sits on the mission panel itself and keeps the MissionPopup built beneath
        // it.
        ui.panelMissionModeUI.AddComponent<MissionModeUI>().missionPopup = Ui.Obj("MissionPopup", ui.panelMissionModeUI);
        ui.panelDailyChallengeUI = DailyChallengePanel(canvas);
        ui.panelPauseMenu = Ui.Obj("PanelPauseMenu", canvas);
        ui.resumeButton = Ui.Btn("Resume", ui.panelPauseMenu, ui.OnClickUnpause).gameObject;
        Ui.Btn("Back", ui.panelPauseMenu, ui.OnClickBack);
        Ui.Btn("Retry", ui.panelPauseMenu, ui.OnClickRetry);
        // Fills ui.panelGameOverMenu, backButton, retryButton and replayButton itself instead of
        // returning a value.
        GameOverMenu(canvas, ui);

        ui.tutorialSplash = Ui.Obj("TutorialSplash", canvas, false);
        Ui.Label("HelpText", ui.tutorialSplash).gameObject.AddComponent<LocalizedLabel>().localizationKey = "score_x_goals";
        Ui.Btn("StartButton", ui.tutorialSplash, ui.OnTutorialButtonClick);

        ui.specialOfferSplash = Ui.Obj("SpecialOfferSplash", canvas, false);
        DroneSpecialOffer offer = ui.specialOfferSplash.AddComponent<DroneSpecialOffer>();
        // Both buttons get null listeners; DroneSpecialOffer only receives the Button references.
        offer.WatchAd = Ui.Btn("WatchAd", ui.specialOfferSplash, null);
        offer.Close = Ui.Btn("Close", ui.specialOfferSplash, null);

        ui.multiplayerInfoScreen = Ui.Obj("MultiplayerInfoScreen", canvas, false);
        MultiplayerInfoScreen info = ui.multiplayerInfoScreen.AddComponent<MultiplayerInfoScreen>();
        info.searchingPanel = Ui.Obj("Searching", ui.multiplayerInfoScreen);
        info.versionMismatchPanel = Ui.Obj("VersionMismatch", ui.multiplayerInfoScreen, false);
        Ui.Btn("BackButton", ui.multiplayerInfoScreen, info.OnClickBack);

        ui.dailySportsChallengePopUp = Ui.Obj("DailySportsChallengePopUp", canvas);
        ui.dailySportsChallengePopUp.AddComponent<Animator>();
        DailyChallengePopUpScript popup = ui.dailySportsChallengePopUp.AddComponent<DailyChallengePopUpScript>();
        popup.panel = Ui.Obj("Panel", ui.dailySportsChallengePopUp, false);
        popup.titleText = Ui.Label("Title", popup.panel);
        popup.progressText = Ui.Label("Progress", popup.panel);
        popup.completedMark = Ui.Img("CompletedMark", popup.panel).gameObject;

        ui.coinTarget = Ui.Obj("CoinTarget", canvas);
        // A null onClick makes the coin button use CoinCounter.OnClickIap; the meter must exist
        // before the next line, because FootballPanel stores it as coinMeter.
        ui.CoinCounter = Drones.CoinMeter(canvas, null);
        ui.panelFootballModeUI = FootballPanel(canvas, ui.CoinCounter);
        HudUI hud = Ui.Obj("Hud", canvas).AddComponent<HudUI>();
        hud.pauseText = Ui.Label("PauseText", hud.gameObject, "", false).gameObject;
        // The drones come last, so all five handler slots are filled before either root is
        // activated.
        DroneMenu(canvas);

        // The manager is activated before the canvas, so Loader's Awake runs before anything woken
        // by the canvas's activation.
        manager.SetActive(true);
        canvas.SetActive(true);
    }

    /// <summary>
    /// Creates Left, Right, Release and Jump in that order and returns only the Jump object; left,
    /// right and jump are the press handlers, release the combined let-go handler.
    /// </summary>
    static GameObject Controls(GameObject panel, string prefix, UnityAction left, UnityAction right, UnityAction jump, UnityAction release)
    {
        Ui.Btn(prefix + "Left", panel, left);
        Ui.Btn(prefix + "Right", panel, right);
        Ui.Btn(prefix + "Release", panel, release);
        return Ui.Btn(prefix + "Jump", panel, jump).gameObject;
    }

    /// <summary>
    /// Lets go of all three of player one's inputs in one call, so a single Release click ends
    /// left, right and jump together.
    /// </summary>
    static void ReleaseP1(GameUI ui)
    {
        ui.OnBtnUpP1Left();
        ui.OnBtnUpP1Right();
        ui.OnBtnUpP1Up();
    }

    static void ReleaseP2(GameUI ui)
    {
        ui.OnBtnUpP2Left();
        ui.OnBtnUpP2Right();
        ui.OnBtnUpP2Up();
    }

    /// <summary>
    /// Names count from 1 while positions step by 40 from zero: count 5 with name "Star" gives
    /// Star1 to Star5 at x 0, 40, 80, 120 and 160. Only score stars get an Animator.
    /// </summary>
    static GameObject[] Stars(GameObject row, string name, int count, bool score)
    {
        GameObject[] stars = new GameObject[count];
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = Ui.Img(name + (i + 1), row).gameObject;
            stars[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(40 * i, 0);
            if (score)
            {
                stars[i].AddComponent<Animator>();
            }
        }
        return stars;
    }

    static GameObject StarRow(GameObject panel, string name, float x)
    {
        GameObject row = Ui.Obj(name, panel);
        // Every row sits at y 300; callers put player one at x -300 and player two at x 300.
        row.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, 300);
        return row;
    }

    static GameObject ClassicPanel(GameObject canvas)
    {
        GameObject panel = Ui.Obj("PanelClassicModeUI", canvas);
        panel.AddComponent<Animator>();
        ClassicModeUI mode = panel.AddComponent<ClassicModeUI>();
        GameObject p1 = StarRow(panel, "P1GrayStars", -300);
        // Gray and Star sets share a row and the same x steps, so Gray1 and Star1 both sit at x 0;
        // the score stars are created second.
        mode.p1BlancStars = Stars(p1, "Gray", 5, false);
        mode.p1ScoreStars = Stars(p1, "Star", 5, true);
        GameObject p2 = StarRow(panel, "P2GrayStars", 300);
        mode.p2BlancStars = Stars(p2, "Gray", 5, false);
        mode.p2ScoreStars = Stars(p2, "Star", 5, true);
        mode.scoreText = Ui.Label("ScoreText", panel).gameObject;
        mode.winText = Ui.Label("WinText", panel).gameObject;
        mode.blueSpinner = Ui.Img("BlueSpinner", panel, false).gameObject;
        mode.redSpinner = Ui.Img("RedSpinner", panel, false).gameObject;
        return panel;
    }

    static GameObject FootballPanel(GameObject canvas, GameObject coinMeter)
    {
        GameObject panel = Ui.Obj("PanelFootballModeUI", canvas);
        panel.AddComponent<Animator>();
        FootballModeUI mode = panel.AddComponent<FootballModeUI>();
        GameObject p1 = StarRow(panel, "P1GrayStars", -300);
        // Ten stars per side instead of five, so each row runs from x 0 to x 360 (40 × 9).
        mode.p1BlancStars = Stars(p1, "Gray", 10, false);
        mode.p1ScoreStars = Stars(p1, "Star", 10, true);
        GameObject p2 = StarRow(panel, "P2GrayStars", 300);
        mode.p2BlancStars = Stars(p2, "Gray", 10, false);
        mode.p2ScoreStars = Stars(p2, "Star", 10, true);
        mode.scoreText = Ui.Label("ScoreText", panel).gameObject;
        mode.winText = Ui.Label("WinText", panel).gameObject;
        mode.blueSpinner = Ui.Img("BlueSpinner", panel, false).gameObject;
        mode.redSpinner = Ui.Img("RedSpinner", panel, false).gameObject;
        mode.fadeScreen = Ui.Img("FadeScreen", panel, false).gameObject;
        // This is the meter Build made earlier, not a second one.
        mode.coinMeter = coinMeter;
        return panel;
    }

    static GameObject DailyChallengePanel(GameObject canvas)
    {
        GameObject panel = Ui.Obj("PanelDailyChallengeUI", canvas, false);
        DailyChallengeUI daily = panel.AddComponent<DailyChallengeUI>();
        daily.popUpAnimator = panel.AddComponent<Animator>();
        // Only the title starts with a localization key; name and description start with an empty
        // one.
        daily.challengeTitleText = Ui.Localized("Title", panel, "daily_challenge");
        daily.challengeNameText = Ui.Localized("Name", panel, "");
        daily.challengeDescriptionText = Ui.Localized("Description", panel, "");
        daily.progressText = Ui.Label("Progress", panel);
        daily.prizeText = Ui.Label("Prize", panel);
        daily.prizeImage = Ui.Img("PrizeImage", panel).gameObject;
        return panel;
    }


    static void GameOverMenu(GameObject canvas, GameUI ui)
    {
        ui.panelGameOverMenu = Ui.Obj("PanelGameOverMenu", canvas);
        GameOverPanel over = ui.panelGameOverMenu.AddComponent<GameOverPanel>();
        over.buttonPanelObj = Ui.Obj("Buttons", ui.panelGameOverMenu);
        over.buttonPanelObj.AddComponent<Animator>();
        over.buttonSetupObj = Ui.Btn("Setup", over.buttonPanelObj, over.OnClickSetup).gameObject;
        over.buttonBackObj = Ui.Btn("Back", over.buttonPanelObj, over.OnClickBack).gameObject;
        over.buttonBackObj.AddComponent<Animator>();
        // GameUI's backButton and the panel's buttonBackObj are the same object, the one given the
        // Animator just above.
        ui.backButton = over.buttonBackObj;
        ui.retryButton = Ui.Btn("Retry", over.buttonPanelObj, over.OnClickRetry).gameObject;
        ui.replayButton = Ui.Btn("Replay", over.buttonPanelObj, over.OnClickWatchReplay).gameObject;
        over.coinCountObj = Ui.Label("CoinCount", ui.panelGameOverMenu).gameObject;
        over.shineObj = Ui.Img("Shine", ui.panelGameOverMenu).gameObject;
        over.infoText = Ui.Label("InfoText", ui.panelGameOverMenu);
    }

    static void DroneMenu(GameObject canvas)
    {
        DroneMenuHandler handler = Drones.Handler(canvas);
        Drones.Casino(handler);
        Drones.IapShop(handler);
        GameObject replay = Drones.Drone(handler, DroneMenuHandler.DroneType.Replay, "ReplayDrone");
        // AddComponent runs while the arguments are evaluated, so DroneReplay exists before its
        // WatchReplay is handed to the button.
        Ui.Btn("WatchReplay", replay, replay.AddComponent<DroneReplay>().WatchReplay);
        GameObject normal = Drones.Drone(handler, DroneMenuHandler.DroneType.RewardNormal, "RewardNormalDrone");
        // Both reward drones use DroneReward but fill different members: the normal one
        // normalRewardAmountText and claimNormalReward, the big one adRewardAmountText and
        // claimBigReward.
        DroneReward normalReward = normal.AddComponent<DroneReward>();
        normalReward.normalRewardAmountText = Ui.Label("Amount", normal);
        Ui.Btn("Claim", normal, normalReward.claimNormalReward);
        GameObject big = Drones.Drone(handler, DroneMenuHandler.DroneType.RewardBig, "RewardBigDrone");
        DroneReward bigReward = big.AddComponent<DroneReward>();
        bigReward.adRewardAmountText = Ui.Label("Amount", big);
        Ui.Btn("Claim", big, bigReward.claimBigReward);
        // Needs all five slots filled by the calls above, since a null entry would throw at
        // GetComponent; each drone is placed at x hideDistance and y 0.
        foreach (DroneMenuItem drone in handler.drones)
        {
            drone.GetComponent<RectTransform>().anchoredPosition = new Vector2(handler.hideDistance, 0);
        }
    }
}
