// The "Menu" scene as the editor saves it: the GameManager object and the menu canvas with its screens and popups.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Build assembles the menu scene from helpers; each screen helper returns its component with
/// menuType set and Popup returns a popup component, so Build can gather them into MenuHandler's
/// two arrays.
/// </summary>
public static class MenuScene
{
    public static void Build()
    {
        GameObject manager = new GameObject("GameManager");
        // Kept inactive while its components are added and configured, so their Awake and OnEnable
        // wait until the activation at the end of Build.
        manager.SetActive(false);
        MyNetworkManager network = manager.AddComponent<MyNetworkManager>();
        // "Game" names the scene that GameScene builds; playerPrefab comes from Prefab, which
        // calls Player only when nothing is loaded at Multiplayer/Player.
        network.onlineScene = "Game";
        network.playerPrefab = Drones.Prefab("Multiplayer/Player", Player);
        manager.AddComponent<NetworkConnector>();
        manager.AddComponent<NetworkManagerHUD>();
        manager.AddComponent<GameManager>().numberOfCharacters = 5;
        manager.AddComponent<AudioManager>();
        manager.AddComponent<LocalizationManager>();
        manager.AddComponent<AssetManager>();
        manager.AddComponent<AdsHelper>();
        manager.AddComponent<InputManager>();

        GameObject canvas = Ui.Obj("Canvas", (Transform)null, false);
        RectTransform canvasRect = canvas.GetComponent<RectTransform>();
        canvasRect.position = new Vector3(640, 360, 0);
        canvasRect.sizeDelta = new Vector2(1280, 720);
        GameObject handlerObj = Ui.Obj("MenuHandler", canvas);
        MenuHandler handler = handlerObj.AddComponent<MenuHandler>();
        // Seven screens in this order: main, upgrade, shop, two mode selections, car selection and
        // superstar; the two mode selection entries differ only in name, menu type and whether a
        // koth button is built.
        handler.screens = new MenuScreenBase[]
        {
            MainScreen(handlerObj), Upgrade(handlerObj), Shop(handlerObj),
            ModeSelection(handlerObj, "ModeSelectionMenu", Utils.Menus.ModeSelection, true),
            ModeSelection(handlerObj, "ModeSelection2PMenu", Utils.Menus.ModeSelection2P, false),
            CarSelection(handlerObj), Superstar(handlerObj),
        };
        // Object names and types are paired as written: ExitPopup carries Utils.Popups.NoCoins,
        // InfoPopup carries Info and UpdatePopup carries UpdateAvailable.
        handler.popups = new[]
        {
            Popup(handlerObj, "ExitPopup", Utils.Popups.NoCoins),
            Popup(handlerObj, "InfoPopup", Utils.Popups.Info),
            Popup(handlerObj, "UpdatePopup", Utils.Popups.UpdateAvailable),
        };

        // The manager is woken before the canvas, as in GameScene.
        manager.SetActive(true);
        canvas.SetActive(true);
    }

    static MainMenu MainScreen(GameObject parent)
    {
        GameObject screen = Ui.Obj("MainMenu", parent);
        MainMenu menu = screen.AddComponent<MainMenu>();
        menu.menuType = Utils.Menus.Main;

        GameObject bottom = Ui.Obj("AnimatedFromBottom", screen);
        menu.animatedFromBottom = bottom.GetComponent<RectTransform>();
        // The play button also carries an EffectButton whose spinEffect is the Spin image inside
        // it, and it is stored as singlePlayerButton.
        Button play = Ui.Btn("Button1P", bottom, menu.OnClick1P);
        play.gameObject.AddComponent<EffectButton>().spinEffect = Ui.Img("Spin", play.gameObject).transform;
        menu.singlePlayerButton = play.gameObject;
        Ui.Btn("Button2P", bottom, menu.OnClick2P);
        Ui.Btn("MultiplayerButton", bottom, menu.OnClickMultiplayer);
        Ui.Btn("SuperstarButton", bottom, menu.OnClickSuperstarStadium);
        menu.upgradeButton = Ui.Btn("UpgradeButton", bottom, menu.OnClickUpgrade).gameObject;
        menu.casinoButton = Ui.Btn("CasinoButton", bottom, menu.OnClickCasino).gameObject;
        // Find matches a direct child by name, so this depends on CoinMeter keeping a child named
        // CoinButton; without one Find returns null and reading gameObject throws. Passing
        // IAPOnClick means the counter's own fallback is not used here.
        menu.coinButton = Drones.CoinMeter(screen, menu.IAPOnClick).transform.Find("CoinButton").gameObject;

        menu.logo = Ui.Img("Logo", screen).gameObject;
        // Three tutorial popups with keys tutorial_upgrade, win_prizes_in_casino and start_here;
        // the upgrade screen and the casino drone reuse the first two keys.
        menu.tutorialPopUp1 = Tutorial(screen, "TutorialPopUp1", "tutorial_upgrade");
        menu.tutorialPopUp2 = Tutorial(screen, "TutorialPopUp2", "win_prizes_in_casino");
        menu.tutorialPopUp3 = Tutorial(screen, "TutorialPopUp3", "start_here");

        menu.buttonOptions = Ui.Obj("SocialMedia", screen);
        GameObject dropDown = Ui.Obj("DropDownButton", menu.buttonOptions);
        MenuSlider slider = dropDown.AddComponent<MenuSlider>();
        Ui.Btn("Button", dropDown, slider.Toggle);
        menu.socialMediaDropDownButton = dropDown;
        // The chained assignment hands one Panel object to both the menu and the slider, and the
        // DropDownButton's click calls slider.Toggle.
        menu.slidingPanel = slider.slidingPanel = Ui.Obj("Panel", menu.buttonOptions, false);
        menu.achievementButton = Ui.Btn("AchievementsButton", menu.slidingPanel, menu.OnClickAchievements);
        Ui.Btn("FacebookButton", menu.slidingPanel, menu.OnClickFacebook);
        Ui.Btn("MoreGamesButton", menu.slidingPanel, menu.OnClickMoreGames);
        Ui.Btn("EveryplayButton", menu.slidingPanel, menu.OnClickEveryplay);

        // Passes no listener of its own, leaving MenuButton.Transition as the only listener
        // BackButton adds.
        BackButton(screen, "ExitButton", null);
        menu.slidingSportsChallengeTab = Ui.Obj("SportsChallengeTab", screen);
        menu.dailySportsChallengeUI = SportsChallenge(menu.slidingSportsChallengeTab);
        // Only a prefab is stored; TestingMenu runs only when nothing is loaded at UI/TestingMenu.
        menu.testingMenu = Drones.Prefab("UI/TestingMenu", TestingMenu);
        return menu;
    }

    static GameObject Player()
    {
        GameObject player = new GameObject("Player");
        // Returned inactive, so Multiplayer's Awake waits until an object holding it is activated.
        player.SetActive(false);
        player.AddComponent<Multiplayer>();
        return player;
    }

    /// <summary>
    /// Shared by the main and upgrade screens: a popup with one "Text" label whose LocalizedLabel
    /// uses key.
    /// </summary>
    static GameObject Tutorial(GameObject parent, string name, string key)
    {
        GameObject popup = Ui.Obj(name, parent, false);
        Ui.Label("Text", popup).gameObject.AddComponent<LocalizedLabel>().localizationKey = key;
        return popup;
    }

    static GameObject SportsChallenge(GameObject tab)
    {
        GameObject root = Ui.Obj("DailySportsChallenge", tab);
        Animator animator = root.AddComponent<Animator>();
        animator.AddEvent("Completed", "SetCompleted", 0.5f);
        animator.AddEvent("Completed", "Swap", 1f);
        DailyChallengeSportsUI ui = root.AddComponent<DailyChallengeSportsUI>();
        Ui.Btn("DetailsButton", root, ui.OnClickShowChallengeDetails);

        // The box row holds CurrentBox, NextBox and LastBox, but only the first two are kept in
        // fields; Marker and Check sit inside CurrentBox.
        ui.tempBoxes = Ui.Obj("Boxes", root);
        ui.currentBox = Ui.Img("CurrentBox", ui.tempBoxes).gameObject;
        Ui.Img("Marker", ui.currentBox);
        Ui.Img("Check", ui.currentBox);
        ui.nextBox = Ui.Img("NextBox", ui.tempBoxes).gameObject;
        Ui.Img("LastBox", ui.tempBoxes);
        ui.completedSprite = Resources.Load<Sprite>("Sprites/challenge_completed");
        ui.currentSprite = Resources.Load<Sprite>("Sprites/challenge_current");
        ui.lockedSprite = Resources.Load<Sprite>("Sprites/challenge_locked");
        ui.padlockSprite = Resources.Load<Sprite>("Sprites/challenge_padlock");

        ui.challengeDetails = Ui.Obj("Details", root, false);
        ui.challengeDetailsTitle = Ui.Label("Title", ui.challengeDetails).gameObject;
        ui.challengeDetailsTitle.AddComponent<LocalizedLabel>().localizationKey = "daily_challenge";
        ui.challengeDetailsOnGoing = Ui.Obj("OnGoing", ui.challengeDetails);
        ui.challengeDetailsStatus = Ui.Label("Status", ui.challengeDetailsOnGoing).gameObject;
        ui.challengeDetailsReward = Ui.Obj("Reward", ui.challengeDetailsOnGoing);
        ui.CoinIcon = Ui.Img("CoinIcon", ui.challengeDetailsReward);
        ui.UpgradeIcon = Ui.Img("UpgradeIcon", ui.challengeDetailsReward);
        UpgradeImageSelector selector = ui.UpgradeIcon.gameObject.AddComponent<UpgradeImageSelector>();
        // Sprites are indexed by their number: images[0] is upgrade_icon_0 through images[4] as
        // upgrade_icon_4.
        selector.images = new Sprite[5];
        for (int i = 0; i < selector.images.Length; i++)
        {
            selector.images[i] = Resources.Load<Sprite>("Sprites/upgrade_icon_" + i);
        }
        // Waiting holds Time, which holds the TimeText label; that label and the details title
        // both use the daily_challenge key.
        ui.challengeDetialsWaiting = Ui.Obj("Waiting", ui.challengeDetails);
        ui.challengeDetailsTime = Ui.Obj("Time", ui.challengeDetialsWaiting);
        ui.challengeDetailsTimeText = Ui.Label("TimeText", ui.challengeDetailsTime).gameObject;
        ui.challengeDetailsTimeText.AddComponent<LocalizedLabel>().localizationKey = "daily_challenge";
        return root;
    }

    static GameObject TestingMenu()
    {
        // All thirteen buttons get null listeners; TestingMenuButtons only receives the Button
        // references.
        GameObject menu = Ui.Obj("TestingMenu", (Transform)null, false);
        TestingMenuButtons buttons = menu.AddComponent<TestingMenuButtons>();
        buttons.OpenAll = Ui.Btn("OpenAll", menu, null);
        buttons.OpenBasic = Ui.Btn("OpenBasic", menu, null);
        buttons.AddCoins = Ui.Btn("AddCoins", menu, null);
        buttons.DecreaseCoins = Ui.Btn("DecreaseCoins", menu, null);
        buttons.HideDebug = Ui.Btn("HideDebug", menu, null);
        buttons.ChangeLanguage = Ui.Btn("ChangeLanguage", menu, null);
        buttons.NextMission = Ui.Btn("NextMission", menu, null);
        buttons.IncreaseOnBoarding = Ui.Btn("IncreaseOnBoarding", menu, null);
        buttons.ResetOnBoarding = Ui.Btn("ResetOnBoarding", menu, null);
        buttons.ReloadScene = Ui.Btn("ReloadScene", menu, null);
        buttons.IncreaseOverride = Ui.Btn("IncreaseOverride", menu, null);
        buttons.ResetOverride = Ui.Btn("ResetOverride", menu, null);
        buttons.RemoveUpgradePoints = Ui.Btn("RemoveUpgradePoints", menu, null);
        Ui.Label("LanguageText", menu);
        // Starts with the text "Match length" and carries a VariableToText.
        Ui.Label("OverrideText", menu, "Match length").gameObject.AddComponent<VariableToText>();
        return menu;
    }

    static CharacterUpgradeMenu Upgrade(GameObject parent)
    {
        GameObject screen = Ui.Obj("CharacterUpgradeMenu", parent, false);
        CharacterUpgradeMenu menu = screen.AddComponent<CharacterUpgradeMenu>();
        menu.menuType = Utils.Menus.CharacterUpgrade;
        menu.popUp = Tutorial(screen, "TutorialPopUp", "tutorial_upgrade");

        GameObject scroll = Ui.Obj("ScrollView", screen);
        // The scroll view gets the canvas's full 1280 by 720 size.
        scroll.GetComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);
        PortraitScrollView view = scroll.AddComponent<PortraitScrollView>();
        view.content = Ui.Obj("Content", scroll).GetComponent<RectTransform>();
        // Items come from the UI/CarItem prefab, which CarItem builds only when none is loaded.
        view.itemPrefab = Drones.Prefab("UI/CarItem", CarItem);
        menu.scrollViewPortrait = scroll;

        menu.points = Ui.Label("Points", screen);
        // Stat writes both bars through out parameters straight into the menu's fields and returns
        // the Level label; Acceleration fills velocityBar and velocityBgBar.
        menu.massLevel = Stat(screen, "Mass", menu.OnClickIncreseMass, out menu.massBar, out menu.massBgBar);
        menu.accelerationLevel = Stat(screen, "Acceleration", menu.OnClickIncreseAccelertion, out menu.velocityBar, out menu.velocityBgBar);
        menu.handlingLevel = Stat(screen, "Handling", menu.OnClickIncreseHandling, out menu.handlingBar, out menu.handlingBgBar);
        Ui.Btn("NextButton", screen, menu.OnClickNextCharacter);
        Ui.Btn("PreviousButton", screen, menu.OnClickPreviousCharacter);
        BackButton(screen, "BackButton", null);
        return menu;
    }

    static GameObject CarItem()
    {
        // The cast to GameObject selects that overload for the null parent; the item is an image
        // carrying CarSelectionScrollViewItem.
        GameObject item = Ui.Img("CarItem", (GameObject)null, false).gameObject;
        item.AddComponent<CarSelectionScrollViewItem>();
        return item;
    }

    /// <summary>
    /// Builds the stat group in the order BgBar, Bar, IncreaseButton, Level, with increase wired to
    /// the button.
    /// </summary>
    static Text Stat(GameObject parent, string name, UnityAction increase, out Image bar, out Image bgBar)
    {
        GameObject stat = Ui.Obj(name, parent);
        bgBar = Ui.Img("BgBar", stat);
        bar = Ui.Img("Bar", stat);
        Ui.Btn("IncreaseButton", stat, increase);
        return Ui.Label("Level", stat);
    }

    /// <summary>
    /// Each back button also gets a MenuButton with isBackButton set, and Transition is added to
    /// onClick after the button is made; only Shop passes a first listener, menu.OnClickBack.
    /// </summary>
    static Button BackButton(GameObject parent, string name, UnityAction first)
    {
        Button back = Ui.Btn(name, parent, first);
        MenuButton menuButton = back.gameObject.AddComponent<MenuButton>();
        menuButton.isBackButton = true;
        back.onClick.AddListener(menuButton.Transition);
        return back;
    }

    static MainIAPMenu Shop(GameObject parent)
    {
        GameObject screen = Ui.Obj("MainIAPMenu", parent, false);
        MainIAPMenu menu = screen.AddComponent<MainIAPMenu>();
        menu.menuType = Utils.Menus.IAPShop;
        // A null onClick gives the shop's coin meter CoinCounter.OnClickIap; the meter sits under
        // AnimateFromTop and is not kept in a field.
        Drones.CoinMeter(Ui.Obj("AnimateFromTop", screen), null);
        menu.CoinTarget = Ui.Obj("CoinTarget", screen).GetComponent<RectTransform>();

        menu.returnButton = BackButton(screen, "ReturnButton", menu.OnClickBack).gameObject;
        // The Animator goes on the object BackButton returned, the same one that holds the
        // MenuButton.
        menu.returnButton.AddComponent<Animator>();

        // A second DroneMenuHandler, separate from the game scene's, with only the IAP and Casino
        // slots filled and the other three left null; slot positions follow the drone type, not
        // the order of these calls.
        DroneMenuHandler drones = Drones.Handler(screen);
        Drones.IapShop(drones);
        Drones.Casino(drones);
        return menu;
    }

    static ModeSelectionMenu ModeSelection(GameObject parent, string name, Utils.Menus type, bool koth)
    {
        GameObject screen = Ui.Obj(name, parent, false);
        ModeSelectionMenu menu = screen.AddComponent<ModeSelectionMenu>();
        menu.menuType = type;
        Ui.Localized("Text", Ui.Btn("FootballButton", screen, menu.OnClickFootball).gameObject, "soccer");
        Ui.Localized("Text", Ui.Btn("ClassicButton", screen, menu.OnClickClassic).gameObject, "classic");
        // Only ModeSelectionMenu passes true, so the 2P screen gets football and classic buttons
        // but no koth button.
        if (koth)
        {
            Ui.Localized("Text", Ui.Btn("KothButton", screen, menu.OnClickKoth).gameObject, "kot_mode");
        }
        BackButton(screen, "BackButton", null);
        return menu;
    }

    static CarSelectionMenu CarSelection(GameObject parent)
    {
        GameObject screen = Ui.Obj("CarSelectionMenu", parent, false);
        CarSelectionMenu menu = screen.AddComponent<CarSelectionMenu>();
        menu.menuType = Utils.Menus.CarSelection;
        GameObject p1 = Ui.Obj("P1Car", screen);
        // Player one's group stays local while player two's is kept as p2CarSelection; both name
        // labels start with an empty localization key.
        menu.p1CarLabel = Ui.Localized("Name", p1, "");
        Ui.Btn("PreviousButton", p1, menu.OnClickPreviousCarP1);
        Ui.Btn("NextButton", p1, menu.OnClickNextCarP1);
        menu.p2CarSelection = Ui.Obj("P2Car", screen);
        menu.p2CarLabel = Ui.Localized("Name", menu.p2CarSelection, "");
        Ui.Btn("PreviousButton", menu.p2CarSelection, menu.OnClickPreviousCarP2);
        Ui.Btn("NextButton", menu.p2CarSelection, menu.OnClickNextCarP2);
        menu.multiplayerModes = Ui.Obj("MultiplayerModes", screen);
        // The multiplayer mode buttons are kept in fields, and their Text labels get the classic
        // and soccer keys.
        menu.normalModeButton = Ui.Btn("ClassicButton", menu.multiplayerModes, menu.OnClickMultiplayerNormal);
        Ui.Localized("Text", menu.normalModeButton.gameObject, "classic");
        menu.footballModeButton = Ui.Btn("FootballButton", menu.multiplayerModes, menu.OnClickMultiplayerFootball);
        Ui.Localized("Text", menu.footballModeButton.gameObject, "soccer");
        Ui.Btn("PlayButton", screen, menu.OnClickPlay);
        BackButton(screen, "BackButton", null);
        return menu;
    }

    static SuperstarStadiumMenu Superstar(GameObject parent)
    {
        GameObject screen = Ui.Obj("SuperstarStadiumMenu", parent, false);
        SuperstarStadiumMenu menu = screen.AddComponent<SuperstarStadiumMenu>();
        menu.menuType = Utils.Menus.SuperstarStadium;
        menu.missionName = Ui.Label("MissionName", screen);
        menu.missionDescription = Ui.Localized("MissionDescription", screen, "");
        menu.completedMark = Ui.Localized("Completed", screen, "mission_complete").gameObject;
        Ui.Btn("PlayButton", screen, menu.OnClickPlay);
        BackButton(screen, "BackButton", null);
        return menu;
    }


    /// <summary>
    /// Each popup gets title, description, extra text, image and two buttons, each with its own
    /// Text label; clicks go to OnClickButton1 and OnClickButton2.
    /// </summary>
    static Popup Popup(GameObject parent, string name, Utils.Popups type)
    {
        GameObject obj = Ui.Obj(name, parent, false);
        Popup popup = obj.AddComponent<Popup>();
        popup.popupType = type;
        popup.titleObj = Ui.Label("Title", obj).gameObject;
        popup.descriptionObj = Ui.Label("Description", obj).gameObject;
        popup.extraText1 = Ui.Label("ExtraText", obj).gameObject;
        popup.imageObj = Ui.Img("Image", obj).gameObject;
        popup.button1Obj = Ui.Btn("Button1", obj, popup.OnClickButton1).gameObject;
        Ui.Label("Text", popup.button1Obj);
        popup.button2Obj = Ui.Btn("Button2", obj, popup.OnClickButton2).gameObject;
        Ui.Label("Text", popup.button2Obj);
        return popup;
    }
}
