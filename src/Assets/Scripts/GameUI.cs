/*
 * Runs the in-match UI. It feeds four virtual input axes from on-screen buttons, picks the mode
 * panel and the control panel from the GameManager's match settings, and holds each match behind a
 * tutorial splash, a special-offer splash or the pause menu. Awake sets the axis names before
 * OnEnable builds axes from them, Start finds the scene script and picks the control panel, and
 * the first Update shows that panel and chooses the splash. After that, game-state events from
 * BaseScene and pause/submit input switch panels and call Pause, Unpause, Retry, Back or StartGame
 * on the scene script. The GameManager counters normalMatchCounter and twovstwocounter carry the
 * splash choice from one match to the next.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.Networking;

public class GameUI : MonoBehaviour
{
	/// <summary>
	/// Static, so every GameUI shares them; Awake assigns them and OnEnable reads them, which works
	/// because Awake runs before OnEnable on the same component.
	/// </summary>
	public static string P1HorizontalVirtualAxisName;
	public static string P2HorizontalVirtualAxisName;
	public static string P1VerticalVirtualAxisName;
	public static string P2VerticalVirtualAxisName;

	public GameObject panel1PControls;
	public GameObject panel2PControls;
	public GameObject panelMultiplayerControlsBlue;
	public GameObject panelMultiplayerControlsRed;
	public GameObject panelTvOS;
	public GameObject panelClassicModeUI;
	public GameObject panelKothModeUI;
	public GameObject panelMissionModeUI;
	public GameObject panelFootballModeUI;
	public GameObject panelDailyChallengeUI;
	public GameObject panelPauseMenu;
	public GameObject panelGameOverMenu;
	public GameObject panelSliders;
	public GameObject tutorialSplash;
	public GameObject specialOfferSplash;
	public GameObject multiplayerInfoScreen;
	public GameObject resumeButton;
	public GameObject dailySportsChallengePopUp;
	public GameObject retryButton;
	public GameObject backButton;
	public GameObject replayButton;
	public GameObject coinTarget;
	public GameObject CoinCounter;
	public GameObject[] onBoardingTutorialObjects;
	public GameObject P1SingleJump;
	public GameObject P1Jump;
	public GameObject P2Jump;

	private BaseScene _sceneScript;
	private HudUI _hudUiScript;
	/// <summary>
	/// _activeControlPanel is the control panel chosen in Start; _currentPanel is whichever panel
	/// the round events show or hide, and it points at the pause menu while paused, so a RoundEnded
	/// during pause hides the pause menu instead of the controls.
	/// </summary>
	private GameObject _activeControlPanel;
	private GameObject _currentPanel;
	private CrossPlatformInputManager.VirtualAxis _p1HorizontalVirtualAxis;
	private CrossPlatformInputManager.VirtualAxis _p2HorizontalVirtualAxis;
	private CrossPlatformInputManager.VirtualAxis _p1VerticalVirtualAxis;
	private CrossPlatformInputManager.VirtualAxis _p2VerticalVirtualAxis;
	/// <summary>
	/// Held-state of each direction button, so releasing one direction can fall back to the
	/// opposite one if it is still pressed.
	/// </summary>
	private bool _btnP1LeftDown;
	private bool _btnP1RightDown;
	private bool _btnP2LeftDown;
	private bool _btnP2RightDown;
	private bool _pauseMenuVisible;
	DroneCowBall droneScript;
	DroneSpecialOffer specialDroneScript;
	/// <summary>
	/// False until the first Update, which runs the one-time setup that needs Start to have chosen
	/// _activeControlPanel.
	/// </summary>
	bool init;
	bool tutorialShown;
	/// <summary>
	/// Last jump flags seen from GameManager, so the jump Buttons are only touched when a flag
	/// changes.
	/// </summary>
	bool _Player1Jumped;
	bool _Player2Jumped;

	/// <summary>
	/// Creates and registers one virtual axis per player and direction; the on-screen button
	/// handlers below write into them, and OnDisable removes them along with both event
	/// subscriptions.
	/// </summary>
	void OnEnable()
	{

		_p1HorizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(P1HorizontalVirtualAxisName);
		CrossPlatformInputManager.RegisterVirtualAxis(_p1HorizontalVirtualAxis);
		_p2HorizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(P2HorizontalVirtualAxisName);
		CrossPlatformInputManager.RegisterVirtualAxis(_p2HorizontalVirtualAxis);
		_p1VerticalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(P1VerticalVirtualAxisName);
		CrossPlatformInputManager.RegisterVirtualAxis(_p1VerticalVirtualAxis);
		_p2VerticalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(P2VerticalVirtualAxisName);
		CrossPlatformInputManager.RegisterVirtualAxis(_p2VerticalVirtualAxis);

		BaseScene.GameStateChanged += GameStateChanged;
		InputManager.KeyDown += OnKeyDown;

		SingletonBase<GameManager>.Instance.adWatched = false;
	}

	/// <summary>
	/// Clears the coin meter that SetupCoins registered, guarding the case where the GameManager
	/// instance is already gone.
	/// </summary>
	void OnDisable()
	{
		if (SingletonBase<GameManager>.Instance != null)
			SingletonBase<GameManager>.Instance.activeCoinMeter = null;

		BaseScene.GameStateChanged -= GameStateChanged;
		InputManager.KeyDown -= OnKeyDown;
		_p1HorizontalVirtualAxis.Remove();
		_p2HorizontalVirtualAxis.Remove();
		_p1VerticalVirtualAxis.Remove();
		_p2VerticalVirtualAxis.Remove();
	}

	/// <summary>
	/// Hides every panel first, so Start can switch on only those that fit the mode.
	/// </summary>
	void Awake()
	{
		HideAllPanels();

		SingletonBase<GameManager> .Instance.EveryplayManager.TutorialOn = true;

		GameUI.P1HorizontalVirtualAxisName = "HorizontalP1";
		GameUI.P2HorizontalVirtualAxisName = "HorizontalP2";
		GameUI.P1VerticalVirtualAxisName = "VerticalP1";
		GameUI.P2VerticalVirtualAxisName = "VerticalP2";
	}

	void Start()
	{
		// The scene script is looked up by object name, so a scene without an object named
		// Loader.SCENE_MANAGER_NAME fails here.
		_sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
		_hudUiScript = GetComponentInChildren<HudUI>();

		GameManager gameManager = SingletonBase<GameManager>.Instance;
		// Writes the current matchLength into the Football help text; ShowTutorialSplash later
		// rewrites it with 3 or the override value.
		if (gameManager.matchSettings.gameMode == Utils.GameMode.Football) {
			LocalizedLabel locLabel = tutorialSplash.transform.Find ("HelpText").gameObject.GetComponent<LocalizedLabel> ();
			string[] replaceStrings = new string[]{ SingletonBase<GameManager>.Instance.matchLength.ToString () };
			locLabel.SetKey ("score_x_goals", replaceStrings);
		}
		SetupCoins ();
		// display panel depending on game mode
		switch(gameManager.matchSettings.gameMode)
		{
		case Utils.GameMode.Classic:
			panelClassicModeUI.SetActive(true);
			break;
		case Utils.GameMode.Koth:
			panelKothModeUI.SetActive(true);
			break;
		// Multiplayer matches skip the tutorial splash and pick the Football or Classic panel from
		// the multiplayer mode.
		case Utils.GameMode.Multiplayer:
			tutorialSplash.SetActive (false);
			SingletonBase<GameManager>.Instance.EveryplayManager.TutorialOn = false;
			if (gameManager.multiplayerSettings.multiplayerMode == GameManager.MultiplayerMode.Football)
			{
				panelFootballModeUI.SetActive(true);
			}
			else
			{
				panelClassicModeUI.SetActive(true);
			}
			break;
		case Utils.GameMode.Football:
			panelFootballModeUI.SetActive(true);
			break;
		}

		// The mission panel and the daily-challenge panel exclude each other: the daily one is
		// shown only with no active mission, the AI opponent on and a current challenge.
		if (gameManager.currentMission != null && gameManager.currentMission.active)
		{
			panelMissionModeUI.SetActive(true);
		}
		if (gameManager.currentMission == null || !gameManager.currentMission.active)
		{
			if (gameManager.matchSettings.p2AIOn && gameManager.CurrentDailyChallenge != null)
			{
				panelDailyChallengeUI.SetActive(true);
				panelDailyChallengeUI.GetComponent<DailyChallengeUI>().ShowPopup();
			}
		}

		
		// get the correct control panel
		if (gameManager.matchSettings.gameMode == Utils.GameMode.Multiplayer)
		{
			// The host gets the blue control panel and a client the red one.
			if (NetworkServer.active)
			{
				_activeControlPanel = panelMultiplayerControlsBlue;
				_currentPanel = panelMultiplayerControlsBlue;
			}
			else 
			{
				_activeControlPanel = panelMultiplayerControlsRed;
				_currentPanel = panelMultiplayerControlsRed;
			}
		}
		else if (gameManager.matchSettings.p2AIOn )
		{
			_activeControlPanel = panel1PControls;
			_currentPanel = panel1PControls;
		}
		else
		{
			_activeControlPanel = panel2PControls;
			_currentPanel = panel2PControls;
		}
	}
	/// <summary>
	/// Decrements twovstwocounter, clamped at zero (0 becomes -1, then 0), and creates the car
	/// doubles only when the scene script is a FootballScene.
	/// </summary>
	private void StartSpecialRound()
	{
		SingletonBase<GameManager> .Instance.PlayerData.twovstwocounter--;
		if (SingletonBase<GameManager> .Instance.PlayerData.twovstwocounter < 0) {
			SingletonBase<GameManager> .Instance.PlayerData.twovstwocounter = 0;
		}
		(_sceneScript as FootballScene)?.CreateCarDoubles();
	}
	private void HideSpecialRound()
	{
		(_sceneScript as FootballScene)?.DestroyCarDoubles();
	}

	public void ShowTutorialDrone()
	{
	}

	public void ShowSpecialOfferDrone()
	{
	}
	void Update()
	{
		// The first frame shows the control panel, shows the onboarding objects only against the
		// AI, and then chooses between the tutorial splash and the special-offer splash.
		if (!init) 
		{
			init = true;

			_activeControlPanel.SetActive(true);
			_currentPanel = _activeControlPanel;

			if (SingletonBase<GameManager>.Instance.matchSettings.p2AIOn) {
				for (int i = 0; i < onBoardingTutorialObjects.Length; i++) {
					onBoardingTutorialObjects [i].SetActive (true);
				}
			} else {
				for (int i = 0; i < onBoardingTutorialObjects.Length; i++) {
					onBoardingTutorialObjects [i].SetActive (false);
				}
			}


			// Tutorial branch. A first match sets normalMatchCounter to -3 and the increment below
			// leaves -2, so four more passes through here or through OnClickRetry (-1, 0, 1, 2)
			// are needed before the special-offer branch can be reached. That branch also needs an
			// ad ready and gamePhase above 0.
			if (SingletonBase<GameManager>.Instance.PlayerData.FirstMatch  || SingletonBase<GameManager>.Instance.PlayerData.gamePhase <= 0 || !SingletonBase<AdsHelper>.Instance.IsAdReady() || SingletonBase<GameManager>.Instance.normalMatchCounter < 2   ) {

				if (SingletonBase<GameManager>.Instance.PlayerData.FirstMatch) {
					SingletonBase<GameManager>.Instance.normalMatchCounter = -3;
				} 
				SingletonBase<GameManager>.Instance.PlayerData.FirstMatch = false;

				SingletonBase<GameManager>.Instance.PlayerData.twovstwocounter = 0;
				tutorialShown = true;
				ShowTutorialSplash();

				SingletonBase<GameManager>.Instance.normalMatchCounter++;

			} else if (SingletonBase<GameManager>.Instance.normalMatchCounter >= 2) {

				tutorialShown = true;
				StartSpecialRound ();
				ShowSpecialOfferSplash (); 
				for (int i = 0; i < onBoardingTutorialObjects.Length; i++) {
					onBoardingTutorialObjects [i].SetActive (false);
				}


			} 
			else {
				StartSpecialRound ();
				OnClickPause();
				for (int i = 0; i < onBoardingTutorialObjects.Length; i++) {
					onBoardingTutorialObjects [i].SetActive (false);
				}
			}
		}
		else
		{
			// The reward popup flag is cleared as it is used, so the popup plays once per request.
			if(SingletonBase<GameManager>.Instance.ShowDailyChallengeRewardPopUp)
			{
				SingletonBase<GameManager>.Instance.ShowDailyChallengeRewardPopUp = false;
				dailySportsChallengePopUp.GetComponent<DailyChallengePopUpScript>().beginAndHidePopUp();
				dailySportsChallengePopUp.GetComponent<DailyChallengePopUpScript>().ShowCompleted();
			}

			// Submit dismisses the tutorial splash only while that splash is visible.
			if (Input.GetButtonDown ("Submit") && tutorialSplash.activeInHierarchy) {
				OnTutorialButtonClick ();
				Debug.Log ("Pressed A");
			}
			// Pause toggles the pause menu, but not while the game-over menu or the tutorial
			// splash is showing.
			if (Input.GetButtonDown("Pause") && !panelGameOverMenu.activeInHierarchy && !tutorialSplash.activeInHierarchy)
			{
				if (panelPauseMenu.activeInHierarchy)
				{
					OnClickUnpause();
				}
				else
				{
					OnClickPause();
				}
			}

				


			// Acts only on a change of the jump flag. Against the AI the single-player jump button
			// is toggled, otherwise P1's two-player one, and the button is disabled while the
			// player's jump flag is set.
			if (SingletonBase<GameManager>.Instance.Player1Jumped != _Player1Jumped)
			{
				_Player1Jumped = SingletonBase<GameManager>.Instance.Player1Jumped;
				if (SingletonBase<GameManager>.Instance.Player1Jumped)
				{
					if (SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
					{
						P1SingleJump.GetComponent<Button>().interactable = false;
					}
					else
					{
						P1Jump.GetComponent<Button>().interactable = false;
					}
				}
				else
				{
					if (SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
					{
						P1SingleJump.GetComponent<Button>().interactable = true;
					}
					else
					{
						P1Jump.GetComponent<Button>().interactable = true;
					}
				}
			}
			if (SingletonBase<GameManager>.Instance.Player2Jumped != _Player2Jumped)
			{
				_Player2Jumped = SingletonBase<GameManager>.Instance.Player2Jumped;
				if (SingletonBase<GameManager>.Instance.Player2Jumped)
				{
					P2Jump.GetComponent<Button>().interactable = false;
				}
				else
				{
					P2Jump.GetComponent<Button>().interactable = true;
				}
			}

		}

	}

	/// <summary>
	/// Swaps the control panel for the pause menu and pauses the scene; the daily challenge popup
	/// joins it only once gamePhase is above 0.
	/// </summary>
	public void OnClickPause()
	{



		if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase > 0) {
			dailySportsChallengePopUp.GetComponent<DailyChallengePopUpScript>().beginPopUp ();
		}
		_activeControlPanel.SetActive(false);
		panelPauseMenu.SetActive(true);
		_currentPanel = panelPauseMenu;
		_sceneScript.Pause();
		_pauseMenuVisible = true;
		_hudUiScript.ShowPauseText();
		GameManager gameManager = SingletonBase<GameManager>.Instance;
	}

	/// <summary>
	/// Leaves via the scene script, then unmutes effects only if the stored preference is 1;
	/// Unity's GetInt returns 0 for a missing key, so no stored value means no unmute.
	/// </summary>
	public void OnClickBack()
	{
		if (NetworkClient.active && GameManager.Instance.multiplayerSettings.multiplayerMode != GameManager.MultiplayerMode.Normal && GameManager.Instance.multiplayerSettings.multiplayerMode != GameManager.MultiplayerMode.Football)
		{

		}
	
		_sceneScript.Back();
		if(PlayerPrefs.GetInt("SoundFXEnabled") == 1)
			SingletonBase<AudioManager>.Instance.UnMuteFX();
	}

	/// <summary>
	/// Reverses OnClickPause and also hides the mission popup or the daily-challenge popup, under
	/// the same exclusive conditions Start used to show them.
	/// </summary>
	public void OnClickUnpause()
	{
		if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase > 0) {
			dailySportsChallengePopUp.GetComponent<DailyChallengePopUpScript>().hidePopUp();
		}
		panelPauseMenu.SetActive(false);
		_activeControlPanel.SetActive(true);
		_currentPanel = _activeControlPanel;
		_sceneScript.Unpause();
		_pauseMenuVisible = false;
		_hudUiScript.HidePauseText();
		GameManager gameManager = SingletonBase<GameManager>.Instance;
		if (gameManager.currentMission != null && gameManager.currentMission.active)
		{
			panelMissionModeUI.GetComponent<MissionModeUI>().HideMissionPopup();
		}
		if (gameManager.currentMission == null || !gameManager.currentMission.active)
		{
			if (gameManager.matchSettings.p2AIOn && gameManager.CurrentDailyChallenge != null)
			{
				panelDailyChallengeUI.GetComponent<DailyChallengeUI>().HidePopup();
				
			}
		}
	}
    /// <summary>
    /// Back key handling: ignored in multiplayer, while the tutorial is up, or when the round is
    /// over before the game-over menu appears. Once that menu is up it goes back; otherwise it
    /// pauses, and a second press while paused does nothing.
    /// </summary>
    private void OnAndroidBackButtonClick()
    {
        if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Multiplayer)
        {
            return;
        }

		if (tutorialSplash.activeInHierarchy)
		{
			return;
		}


		if (!panelGameOverMenu.activeInHierarchy && _sceneScript.roundOver)
        {
            return;
        }

        if (_sceneScript.roundOver)
        {
            OnClickBack();
        }
        else if (!_pauseMenuVisible)
        {
            OnClickPause();
        }
        else if (_pauseMenuVisible)
        {
            // nothing for now
        }
    }

	/// <summary>
	/// Restarts through the scene script, clears the drone menus and keeps the scene paused so play
	/// waits for a splash to be dismissed.
	/// </summary>
	public void OnClickRetry()
	{
		_activeControlPanel.SetActive(true);
		GameManager gameManager = SingletonBase<GameManager>.Instance;
		dailySportsChallengePopUp.GetComponent<DailyChallengePopUpScript>().hidePopUp();
		_sceneScript.Retry();
		DroneMenuHandler drones =UnityEngine.Object.FindObjectOfType<DroneMenuHandler>();
		drones.HideAllMenuItems();
		_sceneScript.Pause();

		// With an ad ready, gamePhase above 0 and normalMatchCounter at 2 or more, the special
		// offer replaces the controls and the counter restarts at 0; otherwise the tutorial splash
		// shows and the counter advances by one.
		if (SingletonBase<AdsHelper>.Instance.IsAdReady() && SingletonBase<GameManager>.Instance.PlayerData.gamePhase > 0 && SingletonBase<GameManager>.Instance.normalMatchCounter >= 2   )
		{
			_activeControlPanel.SetActive(false);
			panelPauseMenu.SetActive(false);
			StartSpecialRound();
			ShowSpecialOfferSplash(); 
			_hudUiScript.HidePauseText();
			SingletonBase<GameManager>.Instance.normalMatchCounter = 0;
		} else {
			
			 ShowTutorialSplash();
			SingletonBase<GameManager>.Instance.normalMatchCounter++;
		}
		_pauseMenuVisible = false;
		panelPauseMenu.SetActive(false);
		_hudUiScript.HidePauseText();


	}

	/// <summary>
	/// Rebuilds the menu stack to open after leaving: Main, then the one- or two-player mode
	/// selection by AI setting, then car selection.
	/// </summary>
	public void OnClickSetup()
	{
		AnalyticsController.Event("Match Settings Selected", new[] { "Endscreen" });
		SingletonBase<GameManager>.Instance.initialMenuOrder.Clear();
		SingletonBase<GameManager>.Instance.initialMenuOrder.Add(Utils.Menus.Main);
		if (SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
		{
			SingletonBase<GameManager>.Instance.initialMenuOrder.Add(Utils.Menus.ModeSelection);
		}
		else
		{
			SingletonBase<GameManager>.Instance.initialMenuOrder.Add(Utils.Menus.ModeSelection2P);
		}
		SingletonBase<GameManager>.Instance.initialMenuOrder.Add(Utils.Menus.CarSelection);
		OnClickBack();
	}

	// BUTTON HANDLERS //

	public void OnBtnDownP1Up()
	{
		// Vertical axes are binary: 1 while the button is held, 0 on release.
		_p1VerticalVirtualAxis.Update(1f);
	}

	public void OnBtnDownP2Up()
	{
		_p2VerticalVirtualAxis.Update(1f);
	}

	public void OnBtnUpP1Up()
	{
		_p1VerticalVirtualAxis.Update(0f);
	}

	public void OnBtnUpP2Up()
	{
		_p2VerticalVirtualAxis.Update(0f);
	}

	public void OnBtnDownP1Left()
	{
		_btnP1LeftDown = true;
		_p1HorizontalVirtualAxis.Update(-1f);
	}

	/// <summary>
	/// Release falls back to the opposite direction if it is still held. Hold left (-1), press
	/// right (+1), release left: the axis stays at +1 until right is released too, then it returns
	/// to 0.
	/// </summary>
	public void OnBtnUpP1Left()
	{
		_btnP1LeftDown = false;
		if (_btnP1RightDown)
		{
			_p1HorizontalVirtualAxis.Update(1f);
		}
		else
		{
			_p1HorizontalVirtualAxis.Update(0f);
		}
	}

	public void OnBtnDownP1Right()
	{
		_btnP1RightDown = true;
		_p1HorizontalVirtualAxis.Update(1f);
	}

	public void OnBtnUpP1Right()
	{
		_btnP1RightDown = false;
		if (_btnP1LeftDown)
		{
			_p1HorizontalVirtualAxis.Update(-1f);
		}
		else
		{
			_p1HorizontalVirtualAxis.Update(0f);
		}
	}

	public void OnBtnDownP2Left()
	{
		_btnP2LeftDown = true;
		_p2HorizontalVirtualAxis.Update(-1f);
	}

	public void OnBtnUpP2Left()
	{
		_btnP2LeftDown = false;
		if (_btnP2RightDown)
		{
			_p2HorizontalVirtualAxis.Update(1f);
		}
		else
		{
			_p2HorizontalVirtualAxis.Update(0f);
		}
	}

	public void OnBtnDownP2Right()
	{
		_btnP2RightDown = true;
		_p2HorizontalVirtualAxis.Update(1f);
	}

	public void OnBtnUpP2Right()
	{
		_btnP2RightDown = false;
		if (_btnP2LeftDown)
		{
			_p2HorizontalVirtualAxis.Update(-1f);
		}
		else
		{
			_p2HorizontalVirtualAxis.Update(0f);
		}
	}
	/// <summary>
	/// Closes both splashes, restores the control panel and starts the match; every splash path
	/// ends here to begin play.
	/// </summary>
	public void OnTutorialButtonClick()
	{
		_activeControlPanel.SetActive(true);
		_currentPanel = _activeControlPanel;

		SingletonBase<GameManager>.Instance.EveryplayManager.TutorialOn = false;
		tutorialSplash.SetActive(false);
		specialOfferSplash.SetActive (false);
		_sceneScript.StartGame();
		GameManager gameManager = SingletonBase<GameManager>.Instance;
	}

	/// <summary>
	/// The match length is 3 goals unless overrideMatchLength is positive, and the help label shows
	/// that number through the score_x_goals key.
	/// </summary>
	private void ShowTutorialSplash()
	{
		tutorialSplash.SetActive(true);
		if (SingletonBase<GameManager>.Instance.overrideMatchLength > 0) {
			SingletonBase<GameManager>.Instance.matchLength = SingletonBase<GameManager>.Instance.overrideMatchLength;
		} else {
			SingletonBase<GameManager>.Instance.matchLength = 3;
		}
		LocalizedLabel locLabel = tutorialSplash.transform.Find ("HelpText").gameObject.GetComponent<LocalizedLabel> ();
		string[] replaceStrings = new string[]{ SingletonBase<GameManager>.Instance.matchLength.ToString () };
		locLabel.SetKey ("score_x_goals", replaceStrings);
		panelFootballModeUI.GetComponent<FootballModeUI>().SetCorrectStarAmount();
	}
		
	/// <summary>
	/// The offer uses 5 goals unless overridden and hides the controls; the help label is rewritten
	/// only when StartTwoVsTwo(true) runs.
	/// </summary>
	private void ShowSpecialOfferSplash()
	{
		if (SingletonBase<GameManager>.Instance.overrideMatchLength > 0) {
			SingletonBase<GameManager>.Instance.matchLength = SingletonBase<GameManager>.Instance.overrideMatchLength;
		} else {
			SingletonBase<GameManager>.Instance.matchLength = 5;
		}

		specialOfferSplash.SetActive(true);
		tutorialSplash.SetActive(false);
		_activeControlPanel.SetActive(false);
		panelFootballModeUI.GetComponent<FootballModeUI>().SetCorrectStarAmount();
	}

	public void OnClickSpecialOffer()
	{

		// Requests a rewarded ad of the TwoVsTwo type; this method changes no UI itself.
		SingletonBase<AdsHelper>.Instance.ShowRewardedAd(Utils.AdRewardType.TwoVsTwo, "TwoVsTwo");

	}

	public void OnClickSpecialOfferClose()
	{
		StartTwoVsTwo(false);
	}

	/// <summary>
	/// true keeps the doubles from StartSpecialRound, sets 5 goals (or the override) into the help
	/// text and returns to the tutorial splash for the player to start. false sets 3 goals, starts
	/// at once and removes the doubles. Both branches reset both counters to 0.
	/// </summary>
	public void StartTwoVsTwo(bool start)
	{
		if (start)
		{
			if (SingletonBase<GameManager>.Instance.overrideMatchLength > 0) {
				SingletonBase<GameManager>.Instance.matchLength = SingletonBase<GameManager>.Instance.overrideMatchLength;
			} else {
				SingletonBase<GameManager>.Instance.matchLength = 5;
			}
			LocalizedLabel locLabel = tutorialSplash.transform.Find ("HelpText").gameObject.GetComponent<LocalizedLabel> ();
			string[] replaceStrings = new string[]{ SingletonBase<GameManager>.Instance.matchLength.ToString () };
			locLabel.SetKey ("score_x_goals", replaceStrings);
			SingletonBase<GameManager>.Instance.PlayerData.twovstwocounter = 0;
			tutorialSplash.SetActive(true);
			specialOfferSplash.SetActive(false);
			_activeControlPanel.SetActive(true);
			SingletonBase<GameManager>.Instance.normalMatchCounter = 0;

		}
		else
		{
			if (SingletonBase<GameManager>.Instance.overrideMatchLength > 0) {
				SingletonBase<GameManager>.Instance.matchLength = SingletonBase<GameManager>.Instance.overrideMatchLength;
			} else {
				SingletonBase<GameManager>.Instance.matchLength = 3;
			}
			OnTutorialButtonClick();
			SingletonBase<GameManager>.Instance.PlayerData.twovstwocounter = 0;
			SingletonBase<GameManager>.Instance.normalMatchCounter = 0;
			HideSpecialRound();
		}
		panelFootballModeUI.GetComponent<FootballModeUI>().SetCorrectStarAmount();
	}

	/// <summary>
	/// Shows the end menu. Before the first game phase only the casino tutorial popup is offered,
	/// with retry, back and replay hidden, and pressing the casino start button brings back the
	/// back button.
	/// </summary>
	public void hideRewardDronesAndShowEndGameMenu()
	{
		panelGameOverMenu.SetActive(true);
		panelFootballModeUI.GetComponent<FootballModeUI>().hideRewardDronesAndShowEndGameMenu();
		if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase <= 0) {
			UnityEngine.Object.FindObjectOfType<CasinoMenu> ().tutorialPopUp.gameObject.SetActive(true);
			retryButton.SetActive (false);
			backButton.SetActive (false);
			replayButton.SetActive (false);
			UnityEngine.Object.FindObjectOfType<CasinoMenu> ().transform.Find ("MoveBase/CasinoStartButton").GetComponent<SoundButton> ().onClick.AddListener (CasinoWasPressed);
		} else {
			UnityEngine.Object.FindObjectOfType<CasinoMenu> ().tutorialPopUp.gameObject.SetActive(false);
			retryButton.SetActive (true);
			backButton.SetActive (true);
			replayButton.SetActive (false);
		}
	}

	public void CasinoWasPressed(){
		UnityEngine.Object.FindObjectOfType<CasinoMenu> ().tutorialPopUp.gameObject.SetActive(false);
		backButton.SetActive (true);
	}

	/// <summary>
	/// Clears the held flags and zeroes every axis, so a button still held across a round or game
	/// boundary does not keep steering.
	/// </summary>
	private void ResetControls()
	{
		_btnP1LeftDown = false;
		_btnP1RightDown = false;
		_btnP2LeftDown = false;
		_btnP2RightDown = false;
		_p1HorizontalVirtualAxis.Update(0f);
		_p2HorizontalVirtualAxis.Update(0f);
		_p1VerticalVirtualAxis.Update(0f);
		_p2VerticalVirtualAxis.Update(0f);
	}

	/// <summary>
	/// Reacts to BaseScene state events; round events show or hide _currentPanel, so a paused round
	/// hides the pause menu.
	/// </summary>
	private void GameStateChanged(GameStateEvent gameStateEvent)
	{
		switch (gameStateEvent)
		{
		case GameStateEvent.RoundStarted:
			ResetControls();
			_currentPanel.SetActive(true);
			break;
		case GameStateEvent.RoundEnded:
			_currentPanel.SetActive(false);
			ResetControls();
			break;
		// A new game counts toward statistics and saves, then marks the local multiplayer player
		// not ready: the host through an RPC to clients, a client through a command to the server.
		case GameStateEvent.GameStarted:
			ResetControls();
			panelGameOverMenu.SetActive(false);
			multiplayerInfoScreen.SetActive(false);
			CoinCounter.SetActive (false);
			GameManager gameManager = SingletonBase<GameManager>.Instance;
			gameManager.PlayerData.statistics.footballGamesStarted++;
			gameManager.SaveGame();

			if (gameManager.matchSettings.gameMode == Utils.GameMode.Multiplayer && gameManager.multiplayerSettings.player != null)
			{
				if (NetworkServer.active)
				{		
					gameManager.multiplayerSettings.player.readyToPlay = false;
					gameManager.multiplayerSettings.player.CallRpcSetReadyToPlay(false);
				}
				else
				{		
					gameManager.multiplayerSettings.player.readyToPlay = false;
					gameManager.multiplayerSettings.player.CallCmdSetReadyToPlay(false);
				}
			}
			break;
		// The coin counter button is enabled only once gamePhase is above 0. Football also hides
		// the Setup button and every control and pause panel, and slows the end-menu button
		// animation to 0.3 speed.
		case GameStateEvent.GameEnded:
			_currentPanel.SetActive(false);
			CoinCounter.SetActive (true);
			if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase <= 0) {
				CoinCounter.GetComponent<CoinCounter> ().SetButtonEnabled (false);
			} else {
				CoinCounter.GetComponent<CoinCounter> ().SetButtonEnabled (true);
			}
			if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == Utils.GameMode.Football)
			{
				Transform setup = panelGameOverMenu.transform.FindChild("Buttons").FindChild("Setup");
				setup.gameObject.SetActive(false);
				panelPauseMenu.SetActive(false);
				panel1PControls.SetActive(false);
				panel2PControls.SetActive(false);
				panelGameOverMenu.transform.FindChild ("Buttons").GetComponent<Animator> ().speed = 0.3f;
				ResetControls ();
			}
			break;

		}
	}

	private void OnKeyDown(InputManager.Keys key) 
	{
		// Only OUYA_BUTTON_O is handled, and it goes through the back-key handling above.
		switch (key)
		{
		case InputManager.Keys.OUYA_BUTTON_O:
			OnAndroidBackButtonClick();
			break;
		}
	}

	private void HideAllPanels()
	{
		panel1PControls.SetActive(false);
		panel2PControls.SetActive(false);
		panelPauseMenu.SetActive(false);
		panelGameOverMenu.SetActive(false);
		panelClassicModeUI.SetActive(false);
		panelKothModeUI.SetActive(false);
		panelFootballModeUI.SetActive(false);
	}

	/// <summary>
	/// Keeps the coin target's z and zeroes x and y; a target at (3, 4, 10) puts the flying coins
	/// at (0, 0, 10). It then registers the counter as GameManager's active coin meter with a 0.8
	/// coin delay.
	/// </summary>
	private void SetupCoins()
	{
		Vector3 textBoxPosition = coinTarget.transform.position;
		textBoxPosition.x = 0f;
		textBoxPosition.y = 0f;
		CoinCounter.transform.Find ("FlyingCoins").position = textBoxPosition;
		CoinCounter.transform.Find ("FlyingCoins").GetComponent<ParticleAttraction> ().RestoreDefaultPosition ();
		SingletonBase<GameManager>.Instance.activeCoinMeter = CoinCounter;
		SingletonBase<GameManager>.Instance.delayCoins = 0.8f;
	}
}
