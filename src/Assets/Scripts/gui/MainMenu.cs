/*
 * Main menu screen. It reacts to the menu lifecycle callbacks inherited from MenuScreenBase
 * (WillEnterMenu, DidEnterMenu, DidExitMenu) to lay out its buttons by the onboarding phase stored
 * in PlayerData.gamePhase, show one-off popups, refresh the daily sports challenge and start a
 * half-second timer that Update uses to open the challenge details once. Button handlers write
 * match settings on the game manager, then either hand control to the menu handler or load the
 * Game scene directly. In debug builds a cloned testing menu calls the remaining public handlers,
 * which edit saved player data and persist it through SaveGame.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine.UI;
using UnityEngine;

public class MainMenu : MenuScreenBase
{
    // External objects
    
    /// <summary>
    /// The social media drop down button
    /// </summary>
    public GameObject socialMediaDropDownButton;

    /// <summary>
    /// The settings button
    /// </summary>
    public GameObject settingsButton;

    /// <summary>
    /// The single player button
    /// </summary>
    public GameObject singlePlayerButton;

    /// <summary>
    /// The upgrade button
    /// </summary>
    public GameObject upgradeButton;

    /// <summary>
    /// The casino button
    /// </summary>
    public GameObject casinoButton;

    /// <summary>
    /// The coin button
    /// </summary>
    public GameObject coinButton;

    /// <summary>
    /// The buttons options
    /// </summary>
    public GameObject buttonOptions;

    /// <summary>
    /// The slidingPanel
    /// </summary>
    public GameObject slidingPanel;
    /// <summary>
    /// The three onboarding popups are switched per phase in WillEnterMenu: phase 1 turns on the
    /// first, phase 2 the second, and later phases turn all three off.
    /// </summary>
    public GameObject tutorialPopUp1;
    public GameObject tutorialPopUp2;
    public GameObject tutorialPopUp3;
    public GameObject logo;
    /// <summary>
    /// Holds the child "AnimatedFromBottom"; DidEnterMenu finds the spinning 1P button by the path
    /// "AnimatedFromBottom/Button1P" under this menu's transform.
    /// </summary>
    public RectTransform animatedFromBottom;

    /// <summary>
    /// Used for testing custom menu options
    /// </summary>
    public GameObject testingMenu;
    public GameObject slidingSportsChallengeTab;
    public Button achievementButton;
    public Sprite achievementImageIOS;

    /// <summary>
    /// The _lman.
    /// </summary>
    private LocalizationManager _lman;
    /// <summary>
    /// Must carry both a DailyChallengeSportsUI and an Animator; DidEnterMenu refreshes the first
    /// and fires the "Completed" trigger on the second.
    /// </summary>
    public GameObject dailySportsChallengeUI;

  
    /// <summary>
    /// The delayed event.
    /// </summary>
    private float delayedEvent;
    /// <summary>
    /// Starts true and is cleared the first time the timer fires. Nothing in this class sets it
    /// back to true, so the challenge details open automatically only once per MainMenu instance.
    /// </summary>
    private bool delayedPop = true;
    /// <summary>
    /// Native import bound from the app's own binary ("__Internal"); the calling code has to be
    /// built for a platform that links such a symbol.
    /// </summary>
    [DllImport("__Internal")]
    public static extern bool CanOpenFbURL();

    /// <summary>
    /// MainMenus the awake.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// MainMenus the start.
    /// </summary>
    protected override void Start()
    {
        // Base setup runs first; the localization manager is cached here and used later by
        // TransitionToPreviousScreen.
        base.Start();
        _lman = LocalizationManager.Instance;

        if(Debug.isDebugBuild)
        {
            // The field is replaced by the clone, so every later use of testingMenu in a debug
            // build refers to this parented instance rather than the assigned object.
            testingMenu = GameObject.Instantiate(testingMenu);
            testingMenu.transform.parent = this.transform;
            testingMenu.SetActive(true);
        }
        GameManager.Instance.AppsflyerManager.Initialize();

      
    }
    
    protected override void Update()
    {
        base.Update();

        // In debug builds the language label is looked up by name and rewritten every frame while
        // the testing menu is shown; a "LanguageText" object must exist then, or GetComponent is
        // called on null.
        if(Debug.isDebugBuild && testingMenu.activeInHierarchy)
        {
            Text languageText = GameObject.Find("LanguageText").GetComponent<Text>();
            languageText.text = "Language: " + LocalizationManager.Instance.GetCurrentLanguage();
        }

        // Countdown started by DidEnterMenu at 0.5 seconds. At 60 frames per second, deltaTime is
        // about 0.0167, so it reaches zero after about 30 frames. It is then clamped to 0 so it
        // stops counting, and the challenge details open once if delayedPop is still set.
        if (delayedEvent > 0)
        {
            delayedEvent -= Time.deltaTime;

            if(delayedEvent <= 0)
            {
                delayedEvent = 0;
                if(delayedPop)
                {
                    delayedPop = false;
                    slidingSportsChallengeTab.GetComponentInChildren<DailyChallengeSportsUI>().OnClickShowChallengeDetails();

                }
            }

        }

    }

    /// <summary>
    /// Chooses the layout from gamePhase: 0 is the first launch, 1 and 2 are onboarding steps, 3
    /// finishes onboarding, and any other value (including negatives) gets the regular menu. Each
    /// branch sets only the objects it names, so anything it leaves out keeps its previous state.
    /// </summary>
    public override void WillEnterMenu()
    {
        base.WillEnterMenu();

        //Set Debug Mode on once. We can no longer drag and drop it in the menu field of hierarchy
        if(Debug.isDebugBuild)
        {
            // The daily mission test date is reset to the current server or device time on each
            // debug entry into the menu.
            GameManager.Instance.dailyMissionTestDate = GameManager.Instance.GetServerOrDeviceTime();

            testingMenu.SetActive(true);
        }
        else
        {
            testingMenu.SetActive(false);
        }

        //CHECK if its the player's first time playing the game.

        if(GameManager.Instance.PlayerData.gamePhase == 0)
        {
            // Phase 0 does not touch singlePlayerButton or the tutorial popups, so they stay as
            // they are in the scene or as an earlier entry left them.
            upgradeButton.SetActive(false); // Disables the upgrade button on first launch
            coinButton.SetActive(false);// Disables the coin button on first launch
            casinoButton.SetActive(false); // Disables the casino button on first launch
           						   		  
            // Early phases put the challenge tab at y = 200; phase 2 and later use y = 35.
            slidingSportsChallengeTab.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 200);
            logo.SetActive(true);
            // Toggle flips the slider's state rather than setting it, so each phase-0 entry
            // reverses whatever state the slider is in.
            socialMediaDropDownButton.GetComponent<MenuSlider>().Toggle();
        }
        else if(GameManager.Instance.PlayerData.gamePhase == 1 ) // Second play mode. ONBOARDING PHASE 1
        {
            upgradeButton.SetActive(true);
            coinButton.SetActive(true);
            casinoButton.SetActive(false);
            slidingSportsChallengeTab.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 200);
            tutorialPopUp1.SetActive(true);
            logo.SetActive(false);

            // In phase 1 single player is hidden while upgrade and coin are shown, so the tutorial
            // pushes the player toward those two buttons.
            singlePlayerButton.SetActive(false); // Disables the 1P button on second launch
        }
        else if(GameManager.Instance.PlayerData.gamePhase == 2 ) // 3rd play mode ONBOARDING PHASE 2
        {
            singlePlayerButton.SetActive(true);
            upgradeButton.SetActive(true);
            coinButton.SetActive(true);
            casinoButton.SetActive(true);
            slidingSportsChallengeTab.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 35);
            tutorialPopUp2.SetActive(true);
            tutorialPopUp3.SetActive(false);
            tutorialPopUp1.SetActive(false);
            logo.SetActive(false);
        }
        else if(GameManager.Instance.PlayerData.gamePhase == 3 )
        {
            // Phase 3 is consumed on entry: it moves to 4 and is saved at once, so the next entry
            // falls through to the regular layout in the final else.
            GameManager.Instance.PlayerData.gamePhase = 4;
            GameManager.Instance.SaveGame();

            
            singlePlayerButton.SetActive(true);
            upgradeButton.SetActive(true);
            coinButton.SetActive(true);
            casinoButton.SetActive(true);
            slidingSportsChallengeTab.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 35);
            tutorialPopUp1.SetActive(false);
            tutorialPopUp2.SetActive(false);
            tutorialPopUp3.SetActive(false);
            logo.SetActive(false);
        }
        else//After all the onboarding is conducted the regular menu appears.
        {
            singlePlayerButton.SetActive(true);
            upgradeButton.SetActive(true);
            coinButton.SetActive(true);
            casinoButton.SetActive(true);
            tutorialPopUp3.SetActive(false);
            tutorialPopUp2.SetActive(false);
            tutorialPopUp1.SetActive(false);
            casinoButton.SetActive(true);
            logo.SetActive(false);
            slidingSportsChallengeTab.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 35);
        }

    }

    public override void Hide()
    {
        base.Hide();
    }


    /// <summary>
    /// On leaving the menu, askLogin is made to mirror whether the social user is authenticated.
    /// The save only happens when that changes the stored value, which avoids a write on every
    /// exit.
    /// </summary>
    public override void DidExitMenu()
    {
        base.DidExitMenu();

        bool askLoginBefore = GameManager.Instance.PlayerData.askLogin;
        if(Social.localUser.authenticated == true)
        {
            GameManager.Instance.PlayerData.askLogin = true;
        }
        else
        {
            GameManager.Instance.PlayerData.askLogin = false;
        }

		
        if(askLoginBefore != GameManager.Instance.PlayerData.askLogin)
        {
            GameManager.Instance.SaveGame();
        }

    }

    /// <summary>
    /// Runs each time the screen has finished appearing: it shows the update popup, logs analytics,
    /// starts the auto-open timer, refreshes the daily challenge and starts the 1P button spin.
    /// </summary>
    public override void DidEnterMenu()
    {
        base.DidEnterMenu();

        //This pop up occurs only once per menu visit.


        if(_gman.daStoreInfo.updateAvailable)
        {
			
            // popup setup 
            Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.UpdateAvailable);
            // The close callback captures the popup variable, so it hides the same popup instance
            // that is being set up here.
            Popup.BtnDelegate onClose = () =>
			{
				popup.Hide();
			};
            Popup.BtnDelegate onOpenStore = () =>
			{
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.pribevik.driveaheadsports");
			};
            // Shown as the installed version, an arrow, then the store version.
            string versionText = CurrentBundleVersion.version + " → " + _gman.daStoreInfo.currentStoreVersion;
            popup.Init(SingletonBase<LocalizationManager>.Instance.GetString("a_new_version_is_available_for_download"), versionText, string.Empty, 
                string.Empty, string.Empty, null, new Vector2(), onClose, onOpenStore);
            // The flag is cleared after showing the popup, so it appears once per time the store
            // info reports an update and not on every menu entry.
            MenuHandlerScript.ShowPopup(popup, false);
            // popup setup end
            _gman.daStoreInfo.updateAvailable = false;
        }


        AnalyticsController.Event("Enter Main Menu", new string[] { "Menu" });
        // Restarts the Update countdown; the challenge details still open only while delayedPop is
        // true.
        delayedEvent = 0.5f;

        //This is the check to see if we need to REFRESH the daily mission.
        _gman.UpdateDailySportsChallenge(false);
        // The challenge data is refreshed with false before the UI reads it, so the details shown
        // match the refreshed state.
        dailySportsChallengeUI.GetComponent<DailyChallengeSportsUI>().UpdateChallengeDetails();
        // One-shot flag: the "Completed" animation plays on the first entry after it is set and is
        // cleared before triggering.
        if (_gman.showDailyMissionCompletedAnimation)
        {
            _gman.showDailyMissionCompletedAnimation = false;
            dailySportsChallengeUI.GetComponent<Animator>().SetTrigger("Completed");
        }

        // Depends on the exact child path; if it is renamed, Find returns null and the
        // GetComponent call throws.
        transform.Find("AnimatedFromBottom/Button1P").GetComponent<EffectButton>().StartSpin();

    }

    /// <summary>
    /// Back navigation from the main menu does not go to another screen; it opens a quit
    /// confirmation whose second action calls Application.Quit.
    /// </summary>
    public override void TransitionToPreviousScreen()
    {
        // Reuses the NoCoins popup layout, and its second button images are then swapped for the
        // quit sprites.
        Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.NoCoins);

        Popup.BtnDelegate onClose = () =>
		{
			popup.Hide();
			
		};
        Popup.BtnDelegate onQuit = () =>
		{
			Application.Quit();
		};
        popup.Init(_lman.GetString("prompt_exit"), _lman.GetString("exit_description"), string.Empty,
            string.Empty, string.Empty, null, new Vector2(), onClose, onQuit);

        Sprite up = SingletonBase<AssetManager>.Instance.GetSprite("button_quit_up");
        Sprite down = SingletonBase<AssetManager>.Instance.GetSprite("button_quit_down");
        popup.SetButtonImage(popup.button2Obj, up, down);

        MenuHandlerScript.ShowPopup(popup, false);
    }

    //This method is used for Superstar Stadium Mode
    public void OnClickSuperstarStadium()
    {
        // Player 1 is human and player 2 is AI; the game mode selection is left as it is.
        _gman.matchSettings.p1AIOn = false;
        _gman.matchSettings.p2AIOn = true;
        MenuHandlerScript.TransitionToNextScreen(Utils.Menus.SuperstarStadium);
    }


    //This method is used for 2 Player Mode.
    public void OnClickMultiplayer()
    {
        _gman.selectedGameMode = Utils.GameMode.Multiplayer;
        _gman.matchSettings.p1AIOn = false;
        _gman.matchSettings.p2AIOn = false;
        // Both players are human; this uses the inherited TransitionToNextScreen, while the other
        // handlers call MenuHandlerScript directly.
        TransitionToNextScreen(Utils.Menus.CarSelection);
    }

    public void OnClickUpgrade()
    {
        MenuHandlerScript.TransitionToNextScreen(Utils.Menus.CharacterUpgrade);
    }

    public void OnClickCasino()
    {
        MenuHandlerScript.TransitionToNextScreen(Utils.Menus.IAPShop);

    }
    //CHECK if its the player's first time playing the game.
    //If it's the first time, bypass the menu and take him straight into the match (against the default player).
    //Otherwise, you go on the car select screen.
    public void OnClick1P()
    {
        // gamePhase 0 or lower skips car selection and starts a fixed football match; higher
        // phases go to car selection as player 1 against AI.
        if(_gman.PlayerData.gamePhase <= 0)
        {
			
            // Same askLogin sync as DidExitMenu, done here because this path leaves the menu by
            // loading a scene directly.
            bool askLoginBefore = GameManager.Instance.PlayerData.askLogin;
            // Check if we can auto login
            if(Social.localUser.authenticated == true)
            {
                GameManager.Instance.PlayerData.askLogin = true;
            }
            else
            {
                GameManager.Instance.PlayerData.askLogin = false;
            }

			
            if(askLoginBefore != GameManager.Instance.PlayerData.askLogin)
            {
                GameManager.Instance.SaveGame();
            }


            _gman.matchSettings.p1AIOn = false;
            _gman.matchSettings.p2AIOn = true;
            _gman.selectedGameMode = Utils.GameMode.Football;
            AudioManager.Instance.ChangeMusic(AudioManager.Instance.basicMusicFile);

            // Scores and the current mission are reset so the new match starts from zero with no
            // mission attached.
            _gman.footballScore1 = 0;
            _gman.footballScore2 = 0;

            GameManager.Instance.currentMission = null;

            // These -1 helmet values are overwritten with 5 further down, after the scene load is
            // requested.
            _gman.matchSettings.p1Helmet = -1;
            _gman.matchSettings.p2Helmet = -1;
            _gman.matchSettings.gameMode = Utils.GameMode.Football;

            // Pra swaps to the Game Scene, bypassing car selection
            UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
            // LoadScene finishes on the next frame, so the scene flag and match settings set below
            // are still in place before the Game scene loads.
            GameManager.Instance.activeScene = Utils.Scenes.Main;

            // Sets both cars and helmets to Pra and picks the level, then starts the match.
            _gman.matchSettings.p2Car = (int)CarID.formula;
            _gman.matchSettings.p2Helmet = 5;
            _gman.matchSettings.p1Car = (int)CarID.formula;
            _gman.matchSettings.p1Helmet = 5;
            _gman.matchSettings.level = 51;

            // A car or level id of 0 is logged as "random"; here both cars are CarID.formula and
            // the level is 51, so their name keys are looked up.
            string p1car = (_gman.matchSettings.p1Car == 0) ? "random" : _gman.GetCar(_gman.matchSettings.p1Car).nameKey;
            string p2car = (_gman.matchSettings.p2Car == 0) ? "random" : _gman.GetCar(_gman.matchSettings.p2Car).nameKey;
            string level = (_gman.matchSettings.level == 0) ? "random" : _gman.GetLevel(_gman.matchSettings.level).nameKey;
            AnalyticsController.Event("Car Selection P1", new string[] { "Game", "Start" }, new Dictionary<string, string>() { { "Car", p1car } });
            AnalyticsController.Event("Level Selection", new string[] { "Game", "Start" }, new Dictionary<string, string>() { { "Level", level } });
			
        }
        else
        {
            _gman.matchSettings.p1AIOn = false;
            _gman.matchSettings.p2AIOn = true;
            _gman.selectedGameMode = Utils.GameMode.Football;
            TransitionToNextScreen(Utils.Menus.CarSelection);
			
        }

    }

    public void OnClick2P()
    {
        _gman.matchSettings.p1AIOn = false;
        _gman.matchSettings.p2AIOn = false;
        MenuHandlerScript.TransitionToNextScreen(Utils.Menus.ModeSelection2P);
        // Records the two-player guide as seen when this button is used; it is not saved here.
        _gman.PlayerData.seenGuideItems.Add("Wifi2PGuide");
    
    }

    public void IAPOnClick()
    {
        MenuHandlerScript.TransitionToNextScreen(Utils.Menus.IAPShop);
    }

    public void OnClickOnline()
    {
    }

    public void OnClickEveryplay()
    {
        Debug.Log("Everyplay selected");
        Everyplay.Show();
    }

    // Button pressed - Facebook
    public void OnClickFacebook()
    {
        Debug.Log("Facebook selected");
        // Opens the link in the installed Android app when the package is present, otherwise in
        // the browser.
        if(Utils.AndroidSpecific.IsAndroidPackageInstalled("com.facebook.katana"))
        {
            Application.OpenURL("fb://facewebmodal/f?href=https://www.facebook.com/DriveAheadSports/");
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/page/251580915244851/");
        }

    }

    // Button pressed - More games!
    public void OnClickMoreGames()
    {
        // In debug builds this button does nothing.
        if(Debug.isDebugBuild)
        {
            return;

        }
        Debug.Log("More Games selected");
        Application.OpenURL("market://search?q=pub:Pribevik+Ltd.");
    }
    // Button pressed - GooglePlay Achievements
    public void OnClickAchievements()
    {
        
        // The achievement manager is started lazily on the first tap if the game manager has not
        // done it yet.
        if (!GameManager.Instance.achievementsInit)
        {
            GameManager.Instance.AchievementManager.Initialize();
        }
        if (Social.localUser.authenticated)
        {
            //display achievements
            Social.ShowAchievementsUI();
        }
        else
        {
            // Sign-in is asynchronous: the achievements UI opens only from inside the callback
            // after success.
            Social.localUser.Authenticate((bool success) =>
                   {
                       if (success)
                       {
                           GameManager.Instance.PlayerData.askLogin = true;
                           // On success askLogin is set and saved right away; on failure it is set
                           // to false but not saved here.
                           GameManager.Instance.SaveGame();
                           //display achievements
                           Social.ShowAchievementsUI();
                       }
                       else
                       {
                           GameManager.Instance.PlayerData.askLogin = false;
                           Popup popup = MenuHandlerScript.GetPopup(Utils.Popups.Info);
                           Popup.BtnDelegate onClose = () =>
                           {
                               popup.Hide();
                           };
                           popup.Init(SingletonBase<LocalizationManager>.Instance.GetString("sorry"), SingletonBase<LocalizationManager>.Instance.GetString("cannot_sign_in"), string.Empty,
                               string.Empty, string.Empty, null, new Vector2(), onClose);
                           MenuHandlerScript.ShowPopup(popup, false);
                           //display signin error
                       }
                   });
        }
        
    }

    /// <summary>
    /// Debug-only. It marks every car and level whose unlockedBy is not the enum default as open,
    /// gives 300 upgrade points to each of the first Cars.Length slots, then saves.
    /// </summary>
    public void OpenAllCarsLevelsHelmets()
    {
        if(Debug.isDebugBuild == false)
        {
            return;
        }
            

        foreach(CarBehavior car in StaticDataObjects.Cars)
        {
            if(car.unlockedBy != default(Utils.UnlockedBy))
            {
                _gman.PlayerData.openCarIds.Add(car.id);
            }
        }

        foreach(Arena lvl in StaticDataObjects.Levels)
        {
            if(lvl.unlockedBy != default(Utils.UnlockedBy))
            {
                _gman.PlayerData.openLevelIds.Add(lvl.id);
            }
        }

        foreach(StaticDataObjects.Helmet hel in StaticDataObjects.Helmets)
        {
            if(hel.unlockedBy == Utils.UnlockedBy.Player)
            {
            }
        }

        // Upgrade point unlock
        for(int i = 0; i < StaticDataObjects.Cars.Length; ++i)
        {
            _gman.PlayerData.characterUpgradePoints[i] = 300;
        }

        _gman.SaveGame();
    }

    /// <summary>
    /// Debug-only reset to the starting state: only CarID.formula and level 51 open, all handling,
    /// mass and acceleration levels set to 0, 100 upgrade points in every slot, first-win flags
    /// cleared, then saved.
    /// </summary>
    public void OpenBasicCarsLevelsHelmets()
    {
        if(Debug.isDebugBuild == false)
        {
            return;
        }
        _gman.PlayerData.openCarIds.Clear();
        _gman.PlayerData.openLevelIds.Clear();
        // The sets were cleared just above, so after these unions each holds exactly one id.
        _gman.PlayerData.openCarIds.UnionWith(new int[] { (int)CarID.formula });
        _gman.PlayerData.openLevelIds.UnionWith(new int[] { 51 });

        for(int i = 0; i < _gman.PlayerData.handlingLevels.Count; ++i)
        {
            _gman.PlayerData.handlingLevels[i] = 0;
        }
        for(int i = 0; i < _gman.PlayerData.massLevels.Count; ++i)
        {
            _gman.PlayerData.massLevels[i] = 0;
        }
        for(int i = 0; i < _gman.PlayerData.accelerationLevels.Count; ++i)
        {
            _gman.PlayerData.accelerationLevels[i] = 0;
        }
        // Upgrade point unlock
        for(int i = 0; i < _gman.PlayerData.characterUpgradePoints.Count; ++i)
        {
            _gman.PlayerData.characterUpgradePoints[i] = 100;
        }

        _gman.PlayerData.firstUpgradePointWon = false;
        _gman.PlayerData.firstCarWon = false;
        _gman.PlayerData.firstLevelWon = false;

        _gman.SaveGame();
    }

    /// <summary>
    /// Zeroes every upgrade point slot and saves; unlike the other testing handlers it has no
    /// debug-build check.
    /// </summary>
    public void RemoveAllNonUsedUpgradePoints()
    {
        for(int i = 0; i < _gman.PlayerData.characterUpgradePoints.Count; ++i)
        {
            _gman.PlayerData.characterUpgradePoints[i] = 0;
        }
        _gman.SaveGame();
    }

    /// <summary>
    /// Debug-only. It adds 1001 coins, saves, and plays the counter animation for the same amount.
    /// A CoinCounterAnimation must be in the scene, or the call runs on null.
    /// </summary>
    public void AddCoins()
    {
        if(Debug.isDebugBuild == false)
        {
            return;
        }
        GameManager.Instance.PlayerData.coins += 1001;
        GameManager.Instance.SaveGame();
        //Increment Coin Counter
        UnityEngine.Object.FindObjectOfType<CoinCounterAnimation>().PlayCoins(1001,true);
	

    }

    public void DecreaseCoins()
    {
        if (Debug.isDebugBuild == false)
        {
            return;
        }
        // Sets the balance straight to zero rather than taking an amount away.
        GameManager.Instance.PlayerData.coins = 0;
        GameManager.Instance.SaveGame();
    }

    /// <summary>
    /// Moves onboarding forward by one phase and saves; the new layout appears on the next
    /// WillEnterMenu. From phase 3 that entry moves it straight to 4.
    /// </summary>
    public void IncreaseOnBoarding()
    {
        
        GameManager.Instance.PlayerData.gamePhase++; 
        Debug.Log("OnBoardingPhase: " + GameManager.Instance.PlayerData.gamePhase);
        GameManager.Instance.SaveGame();
    }

    public void ResetOnBoarding()
    {
        // Going back to phase 0 brings back the first-launch layout and the direct-to-match 1P
        // path.
        GameManager.Instance.PlayerData.gamePhase = 0;
        Debug.Log("OnBoardingPhase: " + GameManager.Instance.PlayerData.gamePhase);
        GameManager.Instance.SaveGame();

    }

    public void ReloadScene()
    {
        // The load finishes on the next frame, so the log below prints the phase while this menu
        // is still running.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        Debug.Log("OnBoardingPhase: " + GameManager.Instance.PlayerData.gamePhase);

    }

    public void HideDebugMenu()
    {
        if(Debug.isDebugBuild == false)
        {
            return;
        }
        testingMenu.SetActive(false);
    }

    public void ChangeLanguage()
    {
        if(Debug.isDebugBuild == false)
        {
            return;
        }
        // Switches to the next language and reloads the Menu scene so it is rebuilt with that
        // language loaded.
        LocalizationManager.Instance.LoadLanguage(LocalizationManager.Instance.GetNextLanguage().ToString());
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");


    }

    public void CreateNextDailyMission()
    {
        if(Debug.isDebugBuild == false)
        {
            return;
        }

        //developer debugging 
        dailySportsChallengeUI.GetComponent<Animator>().SetTrigger("Completed");
		
        // Forces a daily challenge update (true), while DidEnterMenu calls
        // UpdateDailySportsChallenge with false; the popup is then shown only if a
        // DailyChallengeUI exists in the scene.
        GameManager.Instance.UpdateDailyChallenge(true);

        //Daily Sports Challenge Edit
        DailyChallengeUI challengePopUp = GameObject.FindObjectOfType<DailyChallengeUI>();
        if (challengePopUp != null)
        {
            challengePopUp.ShowDailyChallengePopUp();
        }

    }

    public void IncreaseOverride()
    {
        // Each call adds one to the match length override, and ResetOverride sets it back to 0.
        _gman.overrideMatchLength++;
    }

    public void ResetOverride()
    {
        _gman.overrideMatchLength = 0;
    }
}
