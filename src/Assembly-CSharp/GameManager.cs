/*
 * Acts as the long-lived singleton hub of the game: on wake it loads the static car, level and
 * helmet catalogues, restores or creates the player's save, builds the mission pools, migrates
 * older saves and picks the day's challenge, then starts background checks for country and store
 * version. The player data object it holds is the shared state most methods read or change, and
 * SaveGame writes it back as a binary file in the app's persistent data folder. Mission
 * completion, unlock checks and reward payouts all go through the pools built at wake and through
 * that player data. Daily missions are built from a day offset, while daily challenges are drawn
 * at random with a bias against recent and often-seen ones. Because OnAwake fills the
 * dictionaries, player data and time manager in a fixed order, most public methods assume it has
 * already run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;
using Utils;
using Utils.Binary;
using Serializer;
using SimpleJSON;

/// <summary>
/// Game manager.
/// </summary>
public class GameManager : SingletonBase<GameManager>
{
	public const bool SALE_IAP_POPUP_ENABLED = false;

	public bool debugVersion;
	public bool suddenDeathDisabledInDebug;
	public bool randomItemsDisabledInDebug;
	public bool playfabDisabledInDebug;
	public bool overrideSuddenDeathTimeInDebug;
	public float suddenDeathTime;

	/// <summary>
	/// Per-match choices; GetCurrentRoundSettings falls back to gameMode here when no active
	/// mission supplies its own round settings, so matchSettings must be set before that call in
	/// that case.
	/// </summary>
	[Serializable]
	public class MatchSettings
	{
		public GameMode gameMode;
		public bool demoMode;
		public int p1Car;
		public int p2Car;
		public int p1Helmet;
		public int p2Helmet;
		public bool p1AIOn;
		public bool p2AIOn;
		public int level;
	}

	[Serializable]
	public class PlayerDataSettings
	{
		public bool useTheseSettings;
		public bool clearPlayerData;
		public int coins;
		public double nextMissionSummonTime;
		public double nextFreeGiftSummonTime;
		public int missionsCompleted;
		public int[] openCarIds;
		public int[] openLevelIds;
		public int[] openHelmetIds;
		public int currentHelmetP1;
		public int currentHelmetP2;
		public Serializer.Mission currentMission;
		public bool fbLikeRewardReclaimed;
		public int missionSkipTime;
		public string playerIdString;
		public int actualSpaceBikeLimit;
		public int bossMissionLimit;
		public bool alienBossDefeated;
	}

	/// <summary>
	/// Created fresh in OnAwake, so it is never null once the manager has woken.
	/// </summary>
	public class MultiplayerSettings
	{
		public Multiplayer player;
		public bool isHost;
		public int hostID;
		public MultiplayerMode multiplayerMode;
	}

	public MatchSettings matchSettings;
	public MultiplayerSettings multiplayerSettings;
	public GameMode selectedGameMode;
	public Serializer.Mission currentMission;
	public bool useNormalMaps;
	public bool adWatched;
	private TimeManager _timeManager;
	private float lastPlaySessionTimeUpdate;
	public bool showFlyingCoins = false;
	
	/// <summary>
	/// Name of the save file under Application.persistentDataPath; SaveGame and LoadGame must agree
	/// on it, and LoadGame keeps a copy named backup1 beside it.
	/// </summary>
	private readonly string saveFileName = "gamedatau";
	
	public DateTime dailyMissionTestDate;
	public bool dailyMissionTestModeOn = false;

	[HideInInspector]
	public Scenes activeScene;
	[HideInInspector]
	public List<Menus> initialMenuOrder = new List<Menus>(){Menus.Main};
	/// <summary>
	/// Lookups by id, filled once by LoadData from the static catalogues; GetCar, GetLevel and
	/// GetHelmet read them directly.
	/// </summary>
	private Dictionary<int, CarBehavior> _carDictionary;
	private Dictionary<int, Arena> _levelDictionary;
	private Dictionary<int, StaticDataObjects.Helmet> _helmetDictionary;
	/// <summary>
	/// Pools keyed by type, rebuilt by SetupMissionPools at wake; MissionCompleted and
	/// IsMissionLocked find a mission's pool here through its poolId.
	/// </summary>
	private Dictionary<MissionPoolType, MissionPool> _missionPools = new Dictionary<MissionPoolType, MissionPool>();
	
	/// <summary>
	/// Maps a campaign name to the country codes it runs in; the entry ALL makes ShouldShowCampaign
	/// true for every player.
	/// </summary>
	public Dictionary<string, HashSet<string> > activeCampaigns = new Dictionary<string, HashSet<string> >();
	
	private bool _loadedOldSaveFile = false;

	public bool missionCompletedForFirstTime = false;
	/// <summary>
	/// Set by LoadGame as soon as a save file is found on disk, even if reading it then fails.
	/// </summary>
	private bool newSaveFileAvailable = false;
	public readonly int starterCarCount = 5;
	public readonly int starterHelmetCount = 5;
	public readonly int starterLevelCount = 5;
	public readonly int hardcoreMissionIdAddition = 10000;

	public int matchLength = 3;

	public int numberOfCharacters = 4;
	public int activeCharacter = 1;
	public bool firstTimeInMainMenu = true;


	private int _activeLevel;
	private int _activeP1Car;
	private int _activeP2Car;
	
	public int footballScore1 = 0;
	public int footballScore2 = 0;
	public int overrideMatchLength = 0;
	public int secondsSurvided = 0;


	/// <summary>
	/// Coin spending and income for the current session, sent to analytics and zeroed when the app
	/// pauses.
	/// </summary>
	public int analyticsSpending = 0;
	public int analyticsIncome = 0;

	private DateTime _sessionStartTime;

	public bool ShowDailyChallengeRewardPopUp = false;
	public DailySportsChallenge CompletedSportsChallenge = null;

	/// <summary>
	/// Coins from the last coin reward paid by GiveRewards, after the multiplier is applied.
	/// </summary>
	public int coinsAwardedFromMission = 0;
	public GameObject activeCoinMeter = null;
	
	/// <summary>
	/// Seconds to hold back the next coin meter animation; AddCoins uses it once and then resets it
	/// to zero.
	/// </summary>
	public float delayCoins = 0.0f;
	public int normalMatchCounter = 0;

	/// <summary>
	/// For checking if we should update
	/// </summary>
	public struct DAStoreInfo
	{
		public string currentStoreVersion;
		public bool updateAvailable;
	}
	/// <summary>
	/// Filled by the GetStoreVersion job after the store check; within this class updateAvailable
	/// is only ever set to true.
	/// </summary>
	public DAStoreInfo daStoreInfo;

	#region Data Objects

	private AchievementManager _achievementManager = new AchievementManager();
	private PromotionManager _promotionManager = new PromotionManager();
	private EveryplayManager _everyplayManager = new EveryplayManager();
	private PlayfabManager _playfabManager = new PlayfabManager();
	private IAPManager _iapManager = new IAPManager();
	private AppsflyerManager _appsflyerManager = new AppsflyerManager();
	private SuperstarDataObjects _superstarDataObjects = new SuperstarDataObjects();

	#endregion

	public enum MultiplayerMode
	{
		Normal = 0,
		Football = 1,
	}
	
	public bool Player1Jumped = false;
	public bool Player2Jumped = false;

	public bool achievementsInit = false;
	public bool showDailyMissionCompletedAnimation = false;


	/// <summary>
	/// Reads straight from PlayerData, so it is only meaningful after OnAwake has loaded or created
	/// the save.
	/// </summary>
	public DailyChallenge CurrentDailyChallenge
	{
		get { return PlayerData.dailyChallenge; }
	}

	public PlayerDataObject PlayerData { get; private set; }

	public MissionPool CurrentMissionPool { get; set; }

	public int ActiveLevel
	{
		get { return _activeLevel; }
	}

	public int ActiveP1Car
	{
		get { return _activeP1Car; }
	}

	public int ActiveP2Car
	{
		get { return _activeP2Car; }
	}

	public AchievementManager AchievementManager
	{
		get { return _achievementManager; }
	}

	public PromotionManager PromotionManager
	{
		get { return _promotionManager; }
	}

	public EveryplayManager EveryplayManager
	{
		get { return _everyplayManager; }
	}

	public PlayfabManager PlayfabManager
	{
		get { return _playfabManager; }
	}

	public IAPManager IAPManager
	{
		get { return _iapManager; }
	}

	public AppsflyerManager AppsflyerManager
	{
		get { return _appsflyerManager; }
	}

	/// <summary>
	/// True when no readable save existed at wake and a new player data object had to be created.
	/// </summary>
	public bool FirstRun
	{
		get;
		private set;
	}

	private bool myInit = false;

	/// <summary>
	/// Only animates the coin meter; the balance itself is changed by callers such as GiveRewards.
	/// With a pending delayCoins the animation is handed to AddCoinsDelayed and the delay is
	/// cleared, so it affects one call only. Nothing happens when no coin meter is set or it is
	/// inactive.
	/// </summary>
	public void AddCoins(int coins)
	{
		if(activeCoinMeter != null)
		{
			if(delayCoins > 0f)
			{
				StartCoroutine(AddCoinsDelayed(coins, delayCoins));
				delayCoins = 0f;
				return;
			}
	
			if(activeCoinMeter != null && activeCoinMeter.activeSelf == true)
			{
				Transform countTransform = activeCoinMeter.transform.Find("CoinCount");
				CoinCounterAnimation cca = countTransform.GetComponent<CoinCounterAnimation>();
				cca.PlayCoins(coins, true);
			}
		}
	}
	
	/// <summary>
	/// Waits in steps of 0.2 seconds, so the delay is rounded up to a multiple of 0.2: a delay of
	/// 0.5 runs three waits, 0.6 seconds in all. The meter is checked again after waiting because
	/// it may have been hidden or cleared meanwhile.
	/// </summary>
	IEnumerator AddCoinsDelayed(int coins, float time)
	{
		float timer = time;
		while(timer > 0f)
		{
			timer -= 0.2f;
			yield return new WaitForSeconds(0.2f);
		}
		if(activeCoinMeter != null && activeCoinMeter.activeSelf == true)
		{
			Transform countTransform = activeCoinMeter.transform.Find("CoinCount");
			CoinCounterAnimation cca = countTransform.GetComponent<CoinCounterAnimation>();
			cca.PlayCoins(coins, true);
		}
	}

	public void SetActiveLevel(int id)
	{
		_activeLevel = id;
	}

	public void SetActiveP1Car(int id)
	{
		_activeP1Car = id;
	}

	public void SetActiveP2Car(int id)
	{
		_activeP2Car = id;
	}

	/// <summary>
	/// Wake-up order matters: the dictionaries are created before LoadData fills them, and player
	/// data is loaded or created before the mission pools, achievements, daily challenge and
	/// geolocation check read it.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();
		
		activeScene = Scenes.Menu;

		_promotionManager.Initialize();
		_playfabManager.Initialize();

		Application.targetFrameRate = 60;

		multiplayerSettings = new MultiplayerSettings();
		_carDictionary = new Dictionary<int, CarBehavior>();
		_levelDictionary = new Dictionary<int, Arena>();
		_helmetDictionary = new Dictionary<int, StaticDataObjects.Helmet>();
		
		_sessionStartTime = DateTime.Now;

		// Saving/loading data
		LoadData();
		// A missing or unreadable save leaves PlayerData null, which the branch below treats as a
		// first run.
		LoadGame();
		if (PlayerData == null)
		{
			CreateEmptyPlayerData();
			FirstRun = true;
			SetupMissionPools();
		}
		else
		{
			FirstRun = false;
			
			// After load setup OR after creating an empty player data object
			SetupMissionPools();
			// Migrations run only for loaded saves and only after the pools exist; a fresh save
			// already carries the current version.
			ApplySaveDataVersionFixes();
		}
		achievementsInit = false;
		// New saves set askLogin to true, so on a first run achievements start at once.
		if(PlayerData.askLogin == true)
		{
			achievementsInit = true;
			_achievementManager.Initialize();
		}
		_everyplayManager.Initialize();
		_iapManager.Initialize();

		// Must exist before UpdateDailyChallenge, which asks it for the current time.
		_timeManager = new TimeManager(this);

		lastPlaySessionTimeUpdate = Time.time;
		UpdateDailyChallenge(false);

		InitSettings();
		HandleRewards();

		StartCoroutine(CheckGeoLocation());

		// The store check runs only on a local network connection, not over mobile data.
		if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			StartCoroutine(CheckStoreForUpdates());
		}

		// Disable NetworkLobby HUD on non-development builds
		// Little player 1 in top right cornern
		if(!Debug.isDebugBuild)
		{
			DisableMultiplayerLobbyHUD();
		}
	}

	internal void Start()
	{
	}

	/// <summary>
	/// Saves before tearing down the time manager, so the final stretch of play time is added to
	/// the statistics.
	/// </summary>
	private void OnApplicationQuit()
	{
		float timeInSession = Time.realtimeSinceStartup;

		Debug.Log("Application quitting");
		Debug.Log("session time: " + timeInSession + " seconds");

		SaveGame();

		_timeManager.Destroy();
	}

	/// <summary>
	/// On pause the session's spending and income go to analytics and restart from zero; on resume
	/// a new session start time is taken.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus)
		{
			AnalyticsController.Event ("Session Spending", new string[]{"Session"}, new Dictionary<string, string>{{"value", analyticsSpending.ToString()}});
			AnalyticsController.Event ("Session Income", new string[]{"Session"}, new Dictionary<string, string>{{"value", analyticsIncome.ToString()}}); 
			analyticsIncome = 0;
			analyticsSpending = 0;
		}
		else
		{
			_sessionStartTime = DateTime.Now;
		}
	}

	private void OnLevelWasLoaded(int level)
	{

	}

	/// <summary>
	/// Writes defaults only for keys that don't exist yet, so choices the player made later are
	/// never overwritten here. The EveryplayEnabled preference defaults to -1 on devices whose
	/// Android year class is below 2013, and to 1 otherwise.
	/// </summary>
	private void InitSettings()
	{
		if (!PlayerPrefs.HasKey("MusicEnabled"))
		{
			PlayerPrefs.SetInt("MusicEnabled", 1);
		}

		if (!PlayerPrefs.HasKey("SoundFXEnabled"))
		{
			PlayerPrefs.SetInt("SoundFXEnabled", 1);
		}

		if (!PlayerPrefs.HasKey("RandomObjectsEnabled"))
		{
			PlayerPrefs.SetInt("RandomObjectsEnabled", 1);
		}

		if (!PlayerPrefs.HasKey("EveryplayEnabled"))
		{
			int yearClass = AndroidYearClass.GetAndroidYearClass();
			if (yearClass < 2013)
			{
				PlayerPrefs.SetInt("EveryplayEnabled", -1);
			}
			else
			{
				PlayerPrefs.SetInt("EveryplayEnabled", 1);
			}
		}
	}

	/// <summary>
	/// Skips the lookup once a country code is stored, so a failed lookup, which leaves the code
	/// null, is tried again on the next launch. The game is saved after the job so a found code
	/// persists.
	/// </summary>
	private IEnumerator CheckGeoLocation()
	{
		// Geolocation already exists, no need to get again

		if(PlayerData.countryCode != null)
		{
			Debug.Log ("Geolocation already exists, not checking again");
			yield break;
		}

		Debug.Log ("Checking Geolocation");
		GetGeoLocation getGeoLocationJob = new GetGeoLocation();
		getGeoLocationJob.Start();
		
		yield return StartCoroutine(getGeoLocationJob.WaitFor());
		
		SaveGame();
	}

	/// <summary>
	/// A campaign shows only if it is listed; an ALL entry matches every player even without a
	/// country code, otherwise the stored code must be in the campaign's set. Example: countries DE
	/// and FR with code FR gives true, with code null gives false.
	/// </summary>
	public bool ShouldShowCampaign(string campaignName)
	{
		if (!SingletonBase<GameManager>.Instance.activeCampaigns.ContainsKey(campaignName))
		{
			return false;
		}
		
		HashSet<string> activeCampaignCountries = SingletonBase<GameManager>.Instance.activeCampaigns[campaignName];
		
		if (activeCampaignCountries.Contains("ALL"))
		{
			return true;
		}

		if (SingletonBase<GameManager>.Instance.PlayerData.countryCode == null)
		{
			return false;
		}
		
		if (activeCampaignCountries.Contains(SingletonBase<GameManager>.Instance.PlayerData.countryCode))
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Expects NetworkManager.singleton to be a NetworkLobbyManager; the HUD component on this
	/// object is optional.
	/// </summary>
	void DisableMultiplayerLobbyHUD()
	{
		var lm = (NetworkLobbyManager) NetworkManager.singleton;
		lm.showLobbyGUI = false;
		
		NetworkManagerHUD HUD = (NetworkManagerHUD) GetComponent (typeof(NetworkManagerHUD));
		
		if(HUD != null)
		{
			HUD.showGUI = false;
		}	
	}

	private void HandleRewards()
	{
	}

	#region Core mechanics

	/// <summary>
	/// Creates a new player data object
	/// </summary>
	private void CreateEmptyPlayerData()
	{
		// Debug builds add 10000 to whatever the new object starts with, release builds set
		// exactly 200. The player starts with one car and levels 51 and 95, and every car index
		// gets an upgrade point entry, 100 in debug and 0 otherwise. The save is written at once
		// so the file exists from the first run.
		Debug.Log("Create new empty player data object");

		PlayerData = new PlayerDataObject();

		if(Debug.isDebugBuild)
		{
			PlayerData.coins += 10000;
		}
		else
		{
			PlayerData.coins = 200;
		}

		PlayerData.openCarIds.UnionWith(new HashSet<int>(new int[] { (int)CarID.formula }));
		PlayerData.openLevelIds.UnionWith(new HashSet<int>(new int[] { 51, 95 }));

		if(Debug.isDebugBuild)
		{
			for(int i = 0; i < StaticDataObjects.Cars.Length; i++)
			{
				PlayerData.characterUpgradePoints[i] = 100;
			}
		}
		else
		{
			for(int i = 0; i < StaticDataObjects.Cars.Length; i++)
			{
				PlayerData.characterUpgradePoints[i] = 0;
			}
		}

		// Stamping the current version keeps ApplySaveDataVersionFixes from treating this save as
		// older.
		PlayerData.saveVersion = CurrentBundleVersion.version;
		PlayerData.gamePhase = 0;

		PlayerData.FirstMatch = true;
		PlayerData.statistics.footballGamesStarted = 0;

		PlayerData.fbLikeRewardReclaimed = false;
		PlayerData.askLogin = true;

		SaveGame();
	}

	/// <summary>
	/// Brings a loaded save up to date and then stamps it with the current version, so each
	/// version-gated migration runs at most once per save.
	/// </summary>
	private void ApplySaveDataVersionFixes()
	{
		//To deal with upgrading players from 1.12 to 1.14 where score is not increasing for cars
		if(!PlayerData.characterUpgradePoints.ContainsKey(4))
		{
			PlayerData.characterUpgradePoints.Add(4, 0);
		}

		// Clamps a negative counter back to zero.
		if(PlayerData.statistics.footballGamesStarted <= 0)
		{
			PlayerData.statistics.footballGamesStarted = 0;
		}
		
		if(SaveFileVersionIsOlderThan("1.11"))
		{
			// Random.Range with ints excludes the upper bound, so values run 1 to 99: 96 to 99 (4
			// values) pick network 2, 91 to 95 (5 values) pick 3, and 1 to 90 pick 1.
			int activeNetworkValue = UnityEngine.Random.Range(1,100);
			if(activeNetworkValue > 95)
			{
				SingletonBase<GameManager>.Instance.PlayerData.adNetworkId = 2;
			}
			else if(activeNetworkValue > 90)
			{
				SingletonBase<GameManager>.Instance.PlayerData.adNetworkId = 3;
			}
			else
			{
				SingletonBase<GameManager>.Instance.PlayerData.adNetworkId = 1;
			}
		}

		PlayerData.saveVersion = CurrentBundleVersion.version;
		SingletonBase<GameManager>.Instance.SaveGame();
	}

	/// <summary>
	/// Compares up to three dot-separated numeric parts, with missing parts counted as 0, and
	/// returns true only when testVersion is strictly lower. A null testVersion counts as older, a
	/// null olderThanVersion as not. Example: 1.12 against 1.14 is true at the minor step; 1.2
	/// against 1.2.1 is true since build 0 is below 1; equal versions give false. Parts past the
	/// third are ignored, and non-numeric parts make int.Parse throw.
	/// </summary>
	public static bool VersionIsOlderThan(string testVersion, string olderThanVersion)
	{
		if (testVersion == null)
		{
			return true;
		}
		if (olderThanVersion == null)
		{
			return false;
		}

		string[] testTokens = testVersion.Split('.');
		int testMajor = testTokens.Length > 0 ? int.Parse(testTokens[0]) : 0;
		int testMinor = testTokens.Length > 1 ? int.Parse(testTokens[1]) : 0;
		int testBuild = testTokens.Length > 2 ? int.Parse(testTokens[2]) : 0;

		string[] olderTokens = olderThanVersion.Split('.');
		int olderMajor = olderTokens.Length > 0 ? int.Parse(olderTokens[0]) : 0;
		int olderMinor = olderTokens.Length > 1 ? int.Parse(olderTokens[1]) : 0;
		int olderBuild = olderTokens.Length > 2 ? int.Parse(olderTokens[2]) : 0;

		if (testMajor < olderMajor)
		{
			return true;
		}
		if (testMajor == olderMajor && testMinor < olderMinor)
		{
			return true;
		}
		if (testMajor == olderMajor && testMinor == olderMinor && testBuild < olderBuild)
		{
			return true;
		}

		return false;
	}


	/// <summary>
	/// A save with no version counts as older than anything; otherwise true only when
	/// CompareVersion returns -1.
	/// </summary>
	private bool SaveFileVersionIsOlderThan(string testVersion)
	{
		if (PlayerData.saveVersion == null)
		{
			return true;
		}
		Debug.Log("PlayerData saveVersion " + PlayerData.saveVersion);

		int compareValue = CompareVersion(PlayerData.saveVersion, testVersion);

		return compareValue < 0;
	}

	/// <summary>
	/// Returns -1 when myVersion is lower, 0 when equal and 1 when higher, comparing part by part
	/// with missing parts as 0. Example: 1.10 against 1.11 gives -1, 2.0 against 1.9 gives 1 at the
	/// major step, 1.2 against 1.2.0 gives 0. Unlike VersionIsOlderThan it has no null checks, so
	/// both strings must be set.
	/// </summary>
	public int CompareVersion(string myVersion, string versionToCompare)
	{
		string[] myTokens = myVersion.Split('.');
		int myMajor = myTokens.Length > 0 ? int.Parse(myTokens[0]) : 0;
		int myMinor = myTokens.Length > 1 ? int.Parse(myTokens[1]) : 0;
		int myBuild = myTokens.Length > 2 ? int.Parse(myTokens[2]) : 0;
		
		string[] compareTokens = versionToCompare.Split('.');
		int compareMajor = compareTokens.Length > 0 ? int.Parse(compareTokens[0]) : 0;
		int compareMinor = compareTokens.Length > 1 ? int.Parse(compareTokens[1]) : 0;
		int compareBuild = compareTokens.Length > 2 ? int.Parse(compareTokens[2]) : 0;
		
		if (myMajor < compareMajor)
		{
			return -1;
		}
		else if (myMajor == compareMajor)
		{
			if (myMinor < compareMinor)
			{
				return -1;
			}
			else if (myMinor == compareMinor)
			{
				if (myBuild < compareBuild)
				{
					return -1;
				}
				else if (myBuild == compareBuild)
				{
					return 0;
				}
			}
		}
		
		// Reached when the major part is higher, or an earlier part is equal and a later one is
		// higher.
		return 1;
	}

	/// <summary>
	/// Valid means one to three parts, each parsing as an int; it is checked before the parsing
	/// comparisons so downloaded text can't make them throw. An empty string splits into one empty
	/// part and fails.
	/// </summary>
	private static bool IsVersionStringValid(string version)
	{
		var tokens = version.Split('.');
		if (tokens.Length < 1 || tokens.Length > 3)
		{
			return false;
		}
		
		for (var i = 0; i < tokens.Length; i++)
		{
			try
			{
				int.Parse(tokens[i]);
			}
			catch (Exception)
			{
				Debug.LogError("Invalid version string");
				return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Saves the game in a binary format
	/// </summary>
	public void SaveGame()
	{
		// Adds the seconds since the last save or wake to total play time in hours: 1800 seconds
		// adds 0.5.
		float sessionLength = Time.time - lastPlaySessionTimeUpdate;
		PlayerData.statistics.TotalPlayTimeHours += sessionLength / 3600.0f;
		lastPlaySessionTimeUpdate = Time.time;

		// Only access and I/O errors are caught and logged; the save is then skipped and not
		// retried.
		try 
		{
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = new FileStream(Application.persistentDataPath + "/" + saveFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite, 4096, true);
			bf.Serialize(file, PlayerData);
			file.Close();
			
			Debug.Log ("Data saved at: " + Application.persistentDataPath + "/" + saveFileName);	
		}
		catch (UnauthorizedAccessException ex)
		{
			Debug.LogError("Save error: " + ex.Message);
		}
		catch (System.IO.IOException ex)
		{
			Debug.LogError("Save I/O error: " + ex.Message);
		}
	}

	/// <summary>
	/// Loads the player data from the save file.
	/// </summary>
	protected void LoadGame()
	{
		// When a save exists it is copied to backup1 only if no backup exists yet, so the backup
		// keeps the first save seen rather than the latest.
		if (System.IO.File.Exists(Application.persistentDataPath + "/" + saveFileName))
		{
			Debug.Log("Unity-version save file exists at: " + Application.persistentDataPath + "/" + saveFileName);
			newSaveFileAvailable = true;

			if(!System.IO.File.Exists(Application.persistentDataPath + "/backup1"))
			{
				try
				{
					System.IO.File.Copy(Application.persistentDataPath + "/" + saveFileName, Application.persistentDataPath + "/backup1");
				}
				catch (Exception)
				{
					Debug.LogError("Save file backup failed");
				}
			}
			
			// Any deserialization error is logged and leaves PlayerData as it was, which is null
			// at wake; the file is closed in every case.
			AheadBinaryFormatter bf = new AheadBinaryFormatter();
			FileStream file = System.IO.File.Open(Application.persistentDataPath + "/" + saveFileName, FileMode.Open);
			try
			{
				PlayerData = ((PlayerDataObject)bf.Deserialize(file));
			}
			catch (Exception)
			{
				Debug.LogError("Save file load failed");
			}
			finally
			{
				file.Close();
			}
		}

		if(!newSaveFileAvailable)
		{
			Debug.Log("No save file found at: " + Application.persistentDataPath + "/");
		}
	}

	/// Note: make sure for player data is already loaded
	private void SetupMissionPools()
	{
		// Pools are built in this order; a pool type missing from this list gets no entry in
		// _missionPools.
		MissionPoolType[] missionPoolOrder =
			new[] { MissionPoolType.Classic
				  , MissionPoolType.Aliens
				  , MissionPoolType.Motordrome
				  , MissionPoolType.Halloween
				  , MissionPoolType.Christmas
				  , MissionPoolType.Dinosaurs
				  };

		Dictionary<MissionPoolType, MissionPool> pools = _missionPools;

		foreach (MissionPoolType poolType in missionPoolOrder)
		{
			// Always re-create missions for listed mission pools to prevent issues with overlapping mission sets
			MissionPool pool = null;
			if (pool == null)
			{
				pool = MissionPool.PoolWithAction(p => { p.id = poolType; } );
				Debug.Log("Created mission pool");
			}
			
			// The mission list is refilled from static data at the end of this method, so it
			// starts empty on every run.
			pool.missions = new List<Mission>();

			// At least one regular and one hardcore mission stay unlocked, so the first of each is
			// always playable.
			if (pool.missionsUnlocked < 1)
			{
				pool.missionsUnlocked = 1;
			}
			if (pool.hardcoreMissionsUnlocked < 1)
			{
				pool.hardcoreMissionsUnlocked = 1;
			}

			pools[poolType] = pool;

			if (pool.finishedMissionIds == null)
			{
				pool.finishedMissionIds = new SerializableSet<int>();
			}

			if (pool.id == MissionPoolType.Classic)
			{
				pool.nameKey = "the_originals";
				pool.cardName = "Classic";
				pool.lockOpened = true;
				pool.locked = false;
				pool.limitToOpen = 0;
				pool.unlockPrice = 0;

				// Finished ids are cleared on _loadedOldSaveFile only for the Classic, Aliens,
				// Motordrome and Halloween pools; Christmas and Dinosaurs keep theirs.
				if (_loadedOldSaveFile)
				{
					pool.finishedMissionIds.Clear();
				}
				pool.scrollViewItemPrefabName = "Menus/PoolClassic";
				pool.menuBackgroundLevelID = 1;
			}
			else if (pool.id == MissionPoolType.Aliens)
			{
				pool.nameKey = "aliens_vs_army";
				pool.cardName = "Aliens";
				pool.limitToOpen = 5;
				pool.unlockPrice = 5;

				if (_loadedOldSaveFile)
				{
					pool.finishedMissionIds.Clear();
				}
				pool.scrollViewItemPrefabName = "Menus/PoolAliens";
				pool.menuBackgroundLevelID = 41;
			}
			else if (pool.id == MissionPoolType.Motordrome)
			{
				pool.nameKey = "motordrome";
				pool.cardName = "Motordrome";
				pool.limitToOpen = 30;
				pool.unlockPrice = 20;

				if (_loadedOldSaveFile)
				{
					pool.finishedMissionIds.Clear();
				}
				pool.scrollViewItemPrefabName = "Menus/PoolMotordrome";
				pool.menuBackgroundLevelID = 52;
			}
			else if (pool.id == MissionPoolType.Halloween)
			{
				pool.nameKey = "halloween";
				pool.cardName = "Halloween";
				pool.musicFile = "inordered";
				pool.limitToOpen = 0;
				pool.unlockPrice = 10;
				if (_loadedOldSaveFile)
				{
					pool.finishedMissionIds.Clear();
				}
				pool.scrollViewItemPrefabName = "Menus/PoolHalloween";
				pool.menuBackgroundLevelID = 54;
			}
			else if (pool.id == MissionPoolType.Christmas)
			{
				pool.nameKey = "winter";
				pool.cardName = "Christmas";
				pool.musicFile = "spinich";
				pool.limitToOpen = 30;
				pool.unlockPrice = 20;
				pool.scrollViewItemPrefabName = "Menus/PoolChristmas";
				pool.menuBackgroundLevelID = 61;
			}
			else if (pool.id == MissionPoolType.Dinosaurs)
			{
				pool.nameKey = "dinosaurs";
				pool.cardName = "Dinosaurs";
				pool.musicFile = "rage";
				pool.limitToOpen = 30;
				pool.unlockPrice = 5;
				pool.scrollViewItemPrefabName = "Menus/PoolDinosaurs";
				pool.menuBackgroundLevelID = 77;
			}
		}

		// Missions are appended in the order of StaticDataObjects.Missions, and that order is the
		// mission index that MissionCompleted and IsMissionLocked use for unlocking. The pools
		// indexer needs every mission's poolId to be one of the types built above.
		foreach (Mission mission in StaticDataObjects.Missions)
		{
			MissionPool pool = pools[mission.poolId];

			if (pool == null)
			{
				continue;
			}

			pool.missions.Add(mission);
		}
	}

	/// <summary>
	/// Ids of 20000 and above are daily missions and go to DailyMissionCompleted. For pool missions
	/// it counts the completion, sets the first-completion flags by checking finishedMissionIds
	/// before the id is added, then may unlock the next mission.
	/// </summary>
	public void MissionCompleted(Mission m)
	{
		if (m.id >= 20000)
		{
			DailyMissionCompleted(m);
			return;
		}

		MissionPool pool = null;
		_missionPools.TryGetValue(m.poolId, out pool);
		if (pool == null)
		{
			return;
		}

		pool.missionsCompleted++;

		if (pool.finishedMissionIds.Contains(m.id))
		{
			missionCompletedForFirstTime = false;
			m.firstCompletion = false;
		}
		else
		{
			missionCompletedForFirstTime = true;
			m.firstCompletion = true;
		}

		pool.finishedMissionIds.Add(m.id);

		// Mission unlock logic
		int missionIndex = 0;
		// Finds the completed mission's index in the pool, matching either the mission itself or
		// the hardcore version stored on the mission at that index.
		bool hardcoreMissionCompleted = false;
		foreach (Mission poolMission in pool.missions)
		{
			if (poolMission.id == m.id)
			{
				break;
			}
			if (poolMission.hardcoreVersion != null && poolMission.hardcoreVersion.id == m.id)
			{
				hardcoreMissionCompleted = true;
				break;
			}
			++missionIndex;
		}

		// Unlocks one more only when the completed mission is the last unlocked one or beyond.
		// Example: with missionsUnlocked 3, completing index 2 raises it to 4, completing index 0
		// changes nothing. Hardcore completions move hardcoreMissionsUnlocked the same way. An id
		// not found in the pool leaves the index equal to the pool's mission count.
		if (missionIndex >= pool.missionsUnlocked - 1 && !hardcoreMissionCompleted)
		{
			pool.missionsUnlocked += 1;
		}
		else if (missionIndex >= pool.hardcoreMissionsUnlocked - 1 && hardcoreMissionCompleted)
		{
			pool.hardcoreMissionsUnlocked += 1;
		}

		PlayerData.statistics.MissionCompleted++;
	}

	/// <summary>
	/// Completion is tracked by day offset, not id; the first-completion flags are decided before
	/// the offset is added, so a second completion for the same offset reports false.
	/// </summary>
	public void DailyMissionCompleted(Mission m)
	{
		PlayerData.statistics.MissionCompleted++;

		if (IsDailyMissionCompleted(m))
		{
			missionCompletedForFirstTime = false;
			m.firstCompletion = false;
		}
		else
		{
			missionCompletedForFirstTime = true;
			m.firstCompletion = true;
		}

		PlayerData.completedDailyMissions.Add(m.dayOffset);
	}

	/// <summary>
	/// Needs the three dictionaries created first, as OnAwake does. Every id must be unique because
	/// Dictionary.Add throws on a duplicate key, so running this twice on the same dictionaries
	/// throws.
	/// </summary>
	public void LoadData()
	{
		StaticDataObjects.LoadCarData();

		StaticDataObjects.LoadLevelData();

		foreach (CarBehavior c in StaticDataObjects.Cars)
		{
			_carDictionary.Add(c.id, c);
		}

		foreach (Arena l in StaticDataObjects.Levels)
		{
			_levelDictionary.Add(l.id, l);
		}

		foreach (StaticDataObjects.Helmet h in StaticDataObjects.Helmets)
		{
			_helmetDictionary.Add(h.id, h);
		}
	}
	
	/// <summary>
	/// Unless forced, a new challenge is made only when none exists, or when the stored time for
	/// the next one has passed and waitingForNewLevel is set. One of two templates is picked with
	/// roughly even odds, and its key joins the same history that daily challenges use.
	/// </summary>
	public void UpdateDailySportsChallenge(bool forceRefresh = false)
	{
		if (!forceRefresh)
		{
			if (PlayerData.dailySportsChallenge != null)
			{
				if (PlayerData.newSportsChallengeTime.CompareTo(GetServerOrDeviceTime()) > 0 || !PlayerData.waitingForNewLevel)
				{
					return;
				}
			}
		}

		DailySportsChallenge newChallenge;
		if (UnityEngine.Random.value > 0.5f)
		{
			newChallenge = StaticDataObjects.DailySportsChallenges[0].instantiatedChallenge();
		}
		else
		{
			newChallenge = StaticDataObjects.DailySportsChallenges[1].instantiatedChallenge();
		}
		
		PlayerData.previousDailyChallenges.Add(newChallenge.IdKey());

		PlayerData.dailySportsChallenge = newChallenge;
		PlayerData.waitingForNewLevel = false;
	}

	/// <summary>
	/// Keeps the current challenge until its deadline unless forced. Otherwise it gathers templates
	/// whose allowed check passes and whose completed-challenge requirement is met, prefers those
	/// not among the last 3 shown nor the last 5 completed, and falls back to all eligible ones
	/// when none are fresh. With no eligible template the old challenge stays.
	/// </summary>
	public void UpdateDailyChallenge(bool forceRefresh = false)
	{
		if (!forceRefresh && PlayerData.dailyChallenge != null && PlayerData.dailyChallenge.deadline.CompareTo(GetServerOrDeviceTime()) > 0)
		{
			return;
		}

		List<DailyChallenge> allowedChallenges = new List<DailyChallenge>();
		List<DailyChallenge> freshChallenges = new List<DailyChallenge>();
		foreach (DailyChallenge template in StaticDataObjects.DailyChallenges)
		{
			if ((template.allowed != null && !template.allowed()) || PlayerData.completedDailyChallenges.Count < template.completedChallengesRequired)
			{
				continue;
			}
			allowedChallenges.Add(template);
			if (!ChallengeAppearedRecently(template, 3) && !ChallengeCompletedRecently(template, 5))
			{
				freshChallenges.Add(template);
			}
		}

		List<DailyChallenge> candidates = (freshChallenges.Count > 0) ? freshChallenges : allowedChallenges;
		if (candidates.Count == 0)
		{
			return;
		}

		// Keeps every candidate tied for the lowest count of appearances plus completions of its
		// description key; a new minimum clears the list before the equality check adds the
		// template. Example: counts A 2, B 1, C 1 leave B and C, and one of them is chosen at
		// random.
		int leastSeen = int.MaxValue;
		List<DailyChallenge> leastSeenChallenges = new List<DailyChallenge>();
		foreach (DailyChallenge template in candidates)
		{
			int seen = ChallengeTypeAppearanceCount(template.descriptionKey) + ChallengeTypeCompletionCount(template.descriptionKey);
			if (seen < leastSeen)
			{
				leastSeen = seen;
				leastSeenChallenges.Clear();
			}
			if (seen == leastSeen)
			{
				leastSeenChallenges.Add(template);
			}
		}

		DailyChallenge newChallenge = leastSeenChallenges[UnityEngine.Random.Range(0, leastSeenChallenges.Count)].instantiatedChallenge();
		// The deadline is the next midnight of server or device time, so a challenge made at 15:00
		// expires about nine hours later.
		newChallenge.deadline = GetServerOrDeviceTime().Date.AddDays(1);

		PlayerData.previousDailyChallenges.Add(newChallenge.IdKey());

		PlayerData.dailyChallenge = newChallenge;
	}

	/// <summary>
	/// Scans only the last sampleSize entries of the history: with 10 entries and sampleSize 3 it
	/// checks indices 7 to 9, and with fewer entries it checks them all. Matching uses the full id
	/// key.
	/// </summary>
	public bool ChallengeAppearedRecently(DailyChallenge challenge, int sampleSize)
	{
		string targetId = challenge.IdKey();

		for (int i = Mathf.Max(0, PlayerData.previousDailyChallenges.Count - sampleSize); i < PlayerData.previousDailyChallenges.Count; i++)	
		{
			string appearedId = PlayerData.previousDailyChallenges[i];
			if (targetId.Equals(appearedId))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Same window scan as ChallengeAppearedRecently, run over the completed list.
	/// </summary>
	public bool ChallengeCompletedRecently(DailyChallenge challenge, int sampleSize)
	{
		string targetId = challenge.IdKey();
		
		for (int i = Mathf.Max(0, PlayerData.completedDailyChallenges.Count - sampleSize); i < PlayerData.completedDailyChallenges.Count; i++)	
		{
			string completedId = PlayerData.completedDailyChallenges[i];
			if (targetId.Equals(completedId))
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Counts completions by description key alone, taken as the text before the first % in each id
	/// key, so variants of one challenge type count together. A key with no % is compared whole.
	/// </summary>
	public int ChallengeTypeCompletionCount(string challengeDescriptionKey)
	{
		if (PlayerData.completedDailyChallenges == null)
		{
			return 0;
		}

		int count = 0;
		foreach (string challengeIdKey in PlayerData.completedDailyChallenges)
		{
			// We only want the description key, which is the part before the separator
			string challengeDescriptionKeyFromId = challengeIdKey.Split('%')[0];

			if (challengeDescriptionKeyFromId.Equals(challengeDescriptionKey))
			{
				count += 1;
			}
		}
		
		return count;
	}
	
	/// <summary>
	/// Same counting as ChallengeTypeCompletionCount, over every challenge ever shown.
	/// </summary>
	public int ChallengeTypeAppearanceCount(string challengeDescriptionKey)
	{
		if (PlayerData.previousDailyChallenges == null)
		{
			return 0;
		}
		
		int count = 0;
		foreach (string challengeIdKey in PlayerData.previousDailyChallenges)
		{
			// We only want the description key, which is the part before the separator
			string challengeDescriptionKeyFromId = challengeIdKey.Split('%')[0];
			
			if (challengeDescriptionKeyFromId.Equals(challengeDescriptionKey))
			{
				count += 1;
			}
		}
		
		return count;
	}
	
	public DateTime GetServerTime()
	{
		return _timeManager.GetServerTime();
	}
	
	/// <summary>
	/// _timeManager is only created in OnAwake, so code that may run earlier can check this before
	/// asking for the time.
	/// </summary>
	public bool TimeManagerAvailable()
	{
		return (_timeManager == null) ? false : true;
	}

	public DateTime GetServerOrDeviceTime()
	{
		return _timeManager.GetServerOrDeviceTime();
	}

	public int GetKothHighScoreForLevel(int levelID)
	{
		return 0;
	}
	
	public void SetKothHighScoreForLevel(int levelID, int newHighScore)
	{
	}

	#endregion

	/// <summary>
	/// Only cars and levels are stored; other item types return without saving. Each stored item
	/// writes the save file at once.
	/// </summary>
	public void AddItemToPlayersCollection(ItemType itemType, int itemID, bool syncToPlayfab = false)
	{
		switch (itemType)
		{
			case ItemType.Car:
				PlayerData.openCarIds.Add(itemID);
				break;
			case ItemType.Level:
				PlayerData.openLevelIds.Add(itemID);
				break;
			default:
				return;
		}
		
		SaveGame();
	}

	public SaleIAP GetSaleIapObject()
	{
		return null;
	}

	public DailyReward GetDailyRewardObject()
	{
		return null;
	}

	public int GetRewardMultiplier()
	{
		int multiplier = 1;
		
		return multiplier;
	}

	/// <summary>
	/// Uses the mission's own settings only while a mission is set, active and carries an override;
	/// otherwise builds defaults from matchSettings.gameMode.
	/// </summary>
	public RoundSettings GetCurrentRoundSettings()
	{
		RoundSettings settings;
		if (currentMission != null && currentMission.active && currentMission.roundSettingsOverride != null)
		{
			settings = currentMission.roundSettingsOverride;
		}
		else
		{
			settings = new RoundSettings(matchSettings.gameMode);
		}
		return settings;
	}
	
	private void SetMatchSettings()
	{

	}

	/// <summary>
	/// Collects catalogue ids of the given type whose unlockedBy matches, owned or not; item types
	/// not handled give an empty set.
	/// </summary>
	public HashSet<int> GetAllUnlockableItems(ItemType itemType, UnlockedBy unlockedBy)
	{
		HashSet<int> availableItemIDs = new HashSet<int>();
		int count = 0;
		switch (itemType)
		{
			case ItemType.Car:
				count = StaticDataObjects.Cars.Length;
				for (int i = 0; i < count; ++i)
				{
					if (StaticDataObjects.Cars[i].unlockedBy == unlockedBy)
					{
						availableItemIDs.Add(StaticDataObjects.Cars[i].id);
					}
				}
				break;

			case ItemType.Helmet:
				count = StaticDataObjects.Helmets.Length;
				for (int i = 0; i < count; ++i)
				{
					if (StaticDataObjects.Helmets[i].unlockedBy == unlockedBy)
					{
						availableItemIDs.Add(StaticDataObjects.Helmets[i].id);
					}
				}
				break;

			case ItemType.Level:
				count = StaticDataObjects.Levels.Length;
				for (int i = 0; i < count; ++i)
				{
					if (StaticDataObjects.Levels[i].unlockedBy == unlockedBy)
					{
						availableItemIDs.Add(StaticDataObjects.Levels[i].id);
					}
				}
				break;
		}

		return availableItemIDs;
	}

	/// <summary>
	/// Keeps only the ids the player owns for cars and levels; for helmets and other types the
	/// unlockable set is returned unchanged.
	/// </summary>
	public HashSet<int> GetUnlockedItems(Utils.ItemType itemType, UnlockedBy unlockedBy)
	{
		HashSet<int> availableItemIDs = GetAllUnlockableItems(itemType, unlockedBy);
		switch (itemType)
		{
			case ItemType.Car:
				availableItemIDs.IntersectWith(PlayerData.openCarIds);
				break;
			case ItemType.Level:
				availableItemIDs.IntersectWith(PlayerData.openLevelIds);
				break;
			default:
				break;
		}
		return availableItemIDs;
	}

	/// <summary>
	/// Mirrors GetAllUnlockableItems and removes owned ids for cars and levels; for helmets nothing
	/// is removed.
	/// </summary>
	public HashSet<int> GetLockedItems(Utils.ItemType itemType, UnlockedBy unlockedBy)
	{
		HashSet<int> availableItemIDs = new HashSet<int>();
		int count = 0;
		switch (itemType)
		{
			case ItemType.Car:
				count = StaticDataObjects.Cars.Length;
				for (int i = 0; i < count; ++i)
				{
					if (StaticDataObjects.Cars[i].unlockedBy == unlockedBy)
					{
						availableItemIDs.Add(StaticDataObjects.Cars[i].id);
					}
				}
				availableItemIDs.ExceptWith(PlayerData.openCarIds);
				return availableItemIDs;
			
			case ItemType.Level:
				count = StaticDataObjects.Levels.Length;
				for (int i = 0; i < count; ++i)
				{
					if (StaticDataObjects.Levels[i].unlockedBy == unlockedBy)
					{
						availableItemIDs.Add(StaticDataObjects.Levels[i].id);
					}
				}
				availableItemIDs.ExceptWith(PlayerData.openLevelIds);
				return availableItemIDs;
			
			case ItemType.Helmet:
				count = StaticDataObjects.Helmets.Length;
				for (int i = 0; i < count; ++i)
				{
					if (StaticDataObjects.Helmets[i].unlockedBy == unlockedBy)
					{
						availableItemIDs.Add(StaticDataObjects.Helmets[i].id);
					}
				}
				return availableItemIDs;
			
			default:
				return availableItemIDs;
		}
	}
	
	/// <summary>
	/// Checks every achievement condition whose target is a locked, achievement-unlocked item of
	/// this type. Each met condition adds the item, which saves the game, records the condition in
	/// the returned list and sends an analytics event. Two met conditions for one item give two
	/// list entries but only one owned id, since the id sets ignore duplicates.
	/// </summary>
	public List<StaticDataObjects.AchievementCondition> UnlockItems(ItemType itemType)
	{
		HashSet<int> lockedItemsIDs = GetLockedItems(itemType, UnlockedBy.Achievement);
		int[] lockedItemsIDArray = new int[lockedItemsIDs.Count];
		lockedItemsIDs.CopyTo(lockedItemsIDArray);

		StaticDataObjects.AchievementCondition[] achievementConditions = StaticDataObjects.achievementConditions;
		List<StaticDataObjects.AchievementCondition> unlockedList = new List<StaticDataObjects.AchievementCondition>();
		
		// Loop through all locked vehicle IDs
		for (int i = 0; i < lockedItemsIDArray.Length; ++i)
		{
			// Get all achievement conditon for that vehicle
			for (int j = 0; j < achievementConditions.Length; ++j)
			{
				if (lockedItemsIDArray[i] == achievementConditions[j].itemToBeUnlockedID)
				{
					if (CheckAchievementCondition(achievementConditions[j].achievementConditionType, achievementConditions[j].itemIDForCondition, achievementConditions[j].valueToAchieve))
					{
						AddItemToPlayersCollection(itemType, lockedItemsIDArray[i], true);
						unlockedList.Add(achievementConditions[j]);
						AnalyticsController.Event("Item Unlocked", new string[]{"Achievement"}, new Dictionary<string, string> { {"Type", itemType.ToString()}, {"value", lockedItemsIDArray[i].ToString() } });
					}
				}
			}
		}
		
		return unlockedList;
	}

	/// <summary>
	/// The dictionary indexer throws KeyNotFoundException for an unknown id, and all three lookups
	/// only work after LoadData has run.
	/// </summary>
	public CarBehavior GetCar(int carId)
	{
		return _carDictionary[carId];
	}

	public Arena GetLevel(int levelId)
	{
		return _levelDictionary[levelId];
	}

	public StaticDataObjects.Helmet GetHelmet(int helmetId)
	{
		return _helmetDictionary[helmetId];
	}

	/// <summary>
	/// Returns the daily mission day offset for a given date, counted from April 26, 2016.
	/// </summary>
	public int MissionOffsetForDate(DateTime date)
	{
		// Only the calendar day counts because the time of day is dropped: a date ten days after
		// the reference gives 10 at any hour, and dates before it give negative offsets.
		DateTime refDate = new DateTime(2016, 4, 26);
		DateTime nowDate = date.Date;
		int offset = (nowDate - refDate).Days;
		return offset;
	}

	/// <summary>
	/// A mission defined for this exact offset wins; otherwise one is assembled from the mission
	/// type chosen for the offset. Generated ids are 20100 plus the offset, so offset 500 gives
	/// 20600, which MissionCompleted sends down the daily path.
	/// </summary>
	public Mission GetDailyMission(DateTime date)
	{
		int offset = MissionOffsetForDate(date);

		// If the mission type exists for the offset, return it directly
		Mission dateSpecificMission = _superstarDataObjects.GetDateSpecificMission(offset);
		if (dateSpecificMission != null)
		{
			return dateSpecificMission;
		}

		// If the mission type was not found by offset, generate a new one with the seed
		Mission mission = new Mission();
		
		// Add date-specific settings that match all missions
		mission.dayOffset = offset;
		mission.id = 20100 + offset;
		
		SuperstarMissionType missionType = _superstarDataObjects.GetMissionTypeWithSeed(offset);

		mission.gameMode = missionType.gameMode;
		mission.useInvisibleHelmetForP2 = missionType.useInvisibleHelmetForP2;
		mission.epic = missionType.epic;
		
		int enemies = missionType.enemies;
		int seconds = missionType.seconds;
		int timeToSurvive = missionType.timeToSurvive;
		int itemsToCollect = missionType.itemsToCollect;
		
		bool isLevelPoolLocked = false;
		
		string p2TeamThemeName = String.Empty;
		string p1TeamThemeName = String.Empty;
		string commonThemeName = String.Empty;
		
		// Give priority to cars/helmets from exclusive theme if they exist, otherwise default to ones from common (or a default pool)
		// For levels, give priority to common theme, otherwise default to ones from exclusive (or a default pool)
		foreach (SuperstarMissionTheme missionTheme in missionType.p1Themes)
		{
			// Player 1 themes are visited until one has a car pool; every visited theme can set
			// epic and a forced level pool, and the name kept is that of the last theme visited.
			mission.carPoolP1 = missionTheme.carPool;
			if (missionTheme.epic)
				mission.epic = true;
			if (missionTheme.forcedLevelPool)
			{
				isLevelPoolLocked = true;
				mission.levelPool = missionTheme.levelPool;
			}
			p1TeamThemeName = missionTheme.name;
			
			if (mission.carPoolP1 != null)
			{
				break;
			}
		}
		// Car and helmet pools fall back in the same order: the first theme of the player's own
		// list with a pool, then the first common theme with one, then a pool holding only id 0.
		if (mission.carPoolP1 == null)
		{
			foreach (SuperstarMissionTheme missionTheme in missionType.commonThemes)
			{
				mission.carPoolP1 = missionTheme.carPool;
				if (mission.carPoolP1 != null)
				{
					break;
				}
			}
			if (mission.carPoolP1 == null)
			{
				mission.carPoolP1 = new ArrayList(new int[] { 0 });
			}
		}
		foreach (SuperstarMissionTheme missionTheme in missionType.p1Themes)
		{
			mission.helmetPoolP1 = missionTheme.helmetPool;
			if (mission.helmetPoolP1 != null)
			{
				break;
			}
		}
		if (mission.helmetPoolP1 == null)
		{
			foreach (SuperstarMissionTheme missionTheme in missionType.commonThemes)
			{
				mission.helmetPoolP1 = missionTheme.helmetPool;
				if (mission.helmetPoolP1 != null)
				{
					break;
				}
			}
			if (mission.helmetPoolP1 == null)
			{
				mission.helmetPoolP1 = new ArrayList(new int[] { 0 }); 
			}
		}
		// Player 2 resolves the same way; a forced level pool met here replaces one set by player
		// 1's themes.
		foreach (SuperstarMissionTheme missionTheme in missionType.p2Themes)
		{
			mission.carPoolP2 = missionTheme.carPool;
			if (missionTheme.epic)
				mission.epic = true;
			if (missionTheme.forcedLevelPool)
			{
				isLevelPoolLocked = true;
				mission.levelPool = missionTheme.levelPool;
			}
			p2TeamThemeName = missionTheme.name;

			if (mission.carPoolP2 != null)
			{
				break;
			}
		}
		if (mission.carPoolP2 == null)
		{
			foreach (SuperstarMissionTheme missionTheme in missionType.commonThemes)
			{
				mission.carPoolP2 = missionTheme.carPool;
				if (mission.carPoolP2 != null)
				{
					break;
				}
			}
			if (mission.carPoolP2 == null)
			{
				mission.carPoolP2 = new ArrayList(new int[] { 0 });
			}
		}
		foreach (SuperstarMissionTheme missionTheme in missionType.p2Themes)
		{
			mission.helmetPoolP2 = missionTheme.helmetPool;
			if (mission.helmetPoolP2 != null)
			{
				break;
			}
		}
		if (mission.helmetPoolP2 == null)
		{
			foreach (SuperstarMissionTheme missionTheme in missionType.commonThemes)
			{
				mission.helmetPoolP2 = missionTheme.helmetPool;
				if (mission.helmetPoolP2 != null)
				{
					break;
				}
			}
			if (mission.helmetPoolP2 == null)
			{
				mission.helmetPoolP2 = new ArrayList(new int[] { 0 }); 
			}
		}
		// Without a forced pool the level pool comes from the common themes first, then player
		// 1's, then player 2's, and finally id 0 alone. Common themes visited here can also make
		// the mission epic.
		if (!isLevelPoolLocked)
		{
			foreach (SuperstarMissionTheme missionTheme in missionType.commonThemes)
			{
				mission.levelPool = missionTheme.levelPool;
				if (missionTheme.epic == true)
					mission.epic = true;
				if (mission.levelPool != null)
				{
					break;
				}
			}
			if (mission.levelPool == null)
			{
				foreach (SuperstarMissionTheme missionTheme in missionType.p1Themes)
				{		
					mission.levelPool = missionTheme.levelPool;
					if (mission.levelPool != null)
					{
						break;
					}
				}
				if (mission.levelPool == null)
				{
					foreach (SuperstarMissionTheme missionTheme in missionType.p2Themes)
					{
						mission.levelPool = missionTheme.levelPool;
						if (mission.levelPool != null)
						{
							break;
						}
					}
					if (mission.levelPool == null)
					{
						mission.levelPool = new ArrayList(new int[] { 0 });
					}
				}
			}
		}
		foreach (SuperstarMissionTheme missionTheme in missionType.commonThemes)
		{
			commonThemeName = missionTheme.name;
		}
		
		// Add mission name/description
		var localizationManager = LocalizationManager.Instance;
		// Names: flawless wraps the a_vs_b text, headless puts the headless word before player 2's
		// theme name, collect uses the name of the last id in the level pool, and every other type
		// uses a plain a_vs_b of the two theme names.
		if (missionType.missionType == SuperstarDataObjects.MissionTypes.CLASSIC_FLAWLESS)
		{
			var substitutions = new string[] { localizationManager.GetString(p1TeamThemeName), localizationManager.GetString(p2TeamThemeName) };
			string aVsBResult = localizationManager.GetFormattedString("a_vs_b", substitutions);
			var flawlessSubstitution = new string[] { aVsBResult };
			mission.missionName = localizationManager.GetFormattedString("flawless", flawlessSubstitution);
		}
		else if (missionType.missionType == SuperstarDataObjects.MissionTypes.KOTH_HEADLESS)
		{
			string headlessString = localizationManager.GetString("headless") + " " + localizationManager.GetString(p2TeamThemeName);
			var substitutions = new string[] { localizationManager.GetString(p1TeamThemeName), headlessString };
			mission.missionName = localizationManager.GetFormattedString("a_vs_b", substitutions);
		}
		else if (missionType.missionType == SuperstarDataObjects.MissionTypes.COLLECT)
		{
			int levelId = 0;
			foreach (int id in mission.levelPool)
			{
				levelId = id;
			}
			// GetLevel needs this id to be a loaded level.
			string levelName = localizationManager.GetString(SingletonBase<GameManager>.Instance.GetLevel(levelId).nameKey);
			mission.missionName = levelName + " " + localizationManager.GetString("collector");
		}
		else
		{
			var substitutions = new string[] { localizationManager.GetString(p1TeamThemeName), localizationManager.GetString(p2TeamThemeName) };
			mission.missionName = localizationManager.GetFormattedString("a_vs_b", substitutions);
		}
		// Description placeholders depend on type: the enemy count, the enemy count and seconds,
		// or the survival time; classic and collect types pass none.
		if (missionType.missionType == SuperstarDataObjects.MissionTypes.KOTH_DEFAULT ||
		    missionType.missionType == SuperstarDataObjects.MissionTypes.KOTH_HEADLESS)
		{
			mission.missionDescription = missionType.missionDescription;
			mission.missionDescriptionReplaceStrings = new string[] { enemies.ToString() };
		}
		else if (missionType.missionType == SuperstarDataObjects.MissionTypes.KOTH_KILL_ENEMIES_IN_TIME)
		{
			mission.missionDescription = missionType.missionDescription;
			mission.missionDescriptionReplaceStrings = new string[] { enemies.ToString(), seconds.ToString() };
		}
		else if (missionType.missionType == SuperstarDataObjects.MissionTypes.KOTH_SURVIVE)
		{
			mission.missionDescription = missionType.missionDescription;
			mission.missionDescriptionReplaceStrings = new string[] { timeToSurvive.ToString() };
		}
		else if (missionType.missionType == SuperstarDataObjects.MissionTypes.CLASSIC_DEFAULT ||
		         missionType.missionType == SuperstarDataObjects.MissionTypes.CLASSIC_FLAWLESS)
		{
			mission.missionDescription = missionType.missionDescription;
		}
		else if (missionType.missionType == SuperstarDataObjects.MissionTypes.COLLECT)
		{
			mission.missionDescription = missionType.missionDescription;
		}
		
		// Set round settings
		if (missionType.missionType != SuperstarDataObjects.MissionTypes.CLASSIC_DEFAULT &&
			missionType.missionType != SuperstarDataObjects.MissionTypes.CLASSIC_FLAWLESS)
		{
			// Classic types get no override, so GetCurrentRoundSettings falls back to defaults for
			// them. For the others the lambda captures the local counts. The two timed types
			// differ in which player wins when winTime runs out: 2 for KOTH_KILL_ENEMIES_IN_TIME
			// and 1 for KOTH_SURVIVE.
			mission.roundSettingsOverride = Serializer.RoundSettings.SettingsWithAction(s =>
			{
				if (missionType.missionType == SuperstarDataObjects.MissionTypes.KOTH_DEFAULT)
				{
					s.DefaultKothModeSettings();
					s.spawnInterval = 8.0f;
					s.scoreToEndGame = enemies;
				}
				else if (missionType.missionType == SuperstarDataObjects.MissionTypes.KOTH_HEADLESS)
				{
					s.scoreToEndGame = enemies;
					s.spawnEnemies = enemies;
					s.spawnInterval = 8.0f;
					s.suddenDeathTypes = new SerializableSet<string>();
					s.suddenDeathTypes.UnionWith(new string[] { "asteroids", "staticwater" });
				}
				else if (missionType.missionType == SuperstarDataObjects.MissionTypes.KOTH_KILL_ENEMIES_IN_TIME)
				{
					s.p2HitEndsGame = false;
					s.suddenDeathEnabled = true;
					s.suddenDeathRetracts = true;
					s.spawnEnemies = -1;
					s.spawnInterval = 5.0f;
					s.scoreToEndGame = enemies;
					s.suddenDeathResets = true;
					s.suddenDeathResetTime = 6.0f;
					s.fastRetractEnabled = true;
					s.winByTime = true;
					s.playerToWinByTime = 2;
					s.winTime = seconds;
				}
				else if (missionType.missionType == SuperstarDataObjects.MissionTypes.KOTH_SURVIVE)
				{
					s.suddenDeathEnabled = true;
					s.overrideSuddenDeathTime = true;
					s.suddenDeathTime = 0.0f;
					s.suddenDeathResets = true;
					s.suddenDeathResetTime = 6.0f;
					s.fastRetractEnabled = true;
					s.winByTime = true;
					s.playerToWinByTime = 1;
					s.winTime = timeToSurvive;
					s.spawnEnemies = -1;
					s.spawnInterval = 8.0f;
				}
				else if (missionType.missionType == SuperstarDataObjects.MissionTypes.COLLECT)
				{
					s.suddenDeathEnabled = false;
					s.spawnEnemies = missionType.enemies;
					s.spawnInterval = 12.0f;
					s.winByCollectingItems = true;
					s.itemsToCollect = itemsToCollect;
				}
			});
		}
		// Set end conditions
		if (missionType.missionType == SuperstarDataObjects.MissionTypes.KOTH_SURVIVE)
		{
			mission.endConditions = new Serializer.Mission.EndCondition[] {
			    new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.WinRounds, 1)    
			};
		}
		else if (missionType.missionType == SuperstarDataObjects.MissionTypes.COLLECT)
		{
			mission.collectableLayouts = new string[] { missionType.collectableLayout };
			mission.collectableObject = missionType.collectableObject;
			mission.collectablesSpawnInOrder = true;
			mission.endConditions = new Serializer.Mission.EndCondition[] {
				new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.CollectItems, itemsToCollect)
			};
		}
		else if (missionType.gameMode == GameMode.Koth)
		{
			// Reached only by Koth types other than survive and collect, which the earlier
			// branches take first; the score to reach is the enemy count.
			mission.endConditions = new Serializer.Mission.EndCondition[] {
				new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.KothScore, enemies)
			};
		}
		else if (missionType.missionType == SuperstarDataObjects.MissionTypes.CLASSIC_DEFAULT)
		{
			mission.endConditions = new Serializer.Mission.EndCondition[] {
				new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.WinGames, 1)
			};
		}
		else if (missionType.missionType == SuperstarDataObjects.MissionTypes.CLASSIC_FLAWLESS)
		{
			mission.endConditions = new Serializer.Mission.EndCondition[] {
				new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.WinGames, 1), 
				new Serializer.Mission.EndCondition(false, Serializer.Mission.EndConditionType.LoseRounds, 1)
			};
		}
		
		// Set rewards
		mission.rewards = new Serializer.Mission.Reward[] { new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 100, 0) };

		return mission;
	}

	/// <summary>
	/// All overloads reduce to the day offset kept in completedDailyMissions.
	/// </summary>
	public bool IsDailyMissionCompleted(DateTime date)
	{
		int offset = MissionOffsetForDate(date);
		return IsDailyMissionCompleted(offset);
	}

	public bool IsDailyMissionCompleted(Mission mission)
	{
		return IsDailyMissionCompleted(mission.dayOffset);
	}

	private bool IsDailyMissionCompleted(int dayOffset)
	{
		return PlayerData.completedDailyMissions.Contains(dayOffset);
	}

	/// <summary>
	/// Compares one lifetime statistic against the threshold with &gt;=; condition types not listed
	/// are never met.
	/// </summary>
	public bool CheckAchievementCondition(AchievementConditionType achievementConditionType, int itemToTestAgainst, int valueToAchieve)
	{
		switch (achievementConditionType)
		{
			case AchievementConditionType.FlawlessVictories:
				return PlayerData.statistics.FlawlessVictories >= valueToAchieve;
			case AchievementConditionType.GamesPlayed1PScore:
				return PlayerData.statistics.GamesPlayed1PScore >= valueToAchieve;
			case AchievementConditionType.GamesPlayed2PScore:
				return PlayerData.statistics.GamesPlayed2PScore >= valueToAchieve;
			case AchievementConditionType.MissionsCompleted:
				return PlayerData.statistics.MissionCompleted >= valueToAchieve;
			default:
				return false;
		}
	}
	
	/// <summary>
	/// Null missions, missions in an unknown pool and missions not found in their pool all count as
	/// locked. Otherwise an index below the unlocked count means open: with missionsUnlocked 1,
	/// index 0 is open and index 1 locked. Hardcore versions use hardcoreMissionsUnlocked at the
	/// index of their regular mission.
	/// </summary>
	public bool IsMissionLocked(Serializer.Mission mission)
	{
		if (mission == null)
		{
			return true;
		}

		MissionPool missionPool = null;
		_missionPools.TryGetValue(mission.poolId, out missionPool);

		if (missionPool == null)
		{
			Debug.LogError("Mission pool not found for mission " + mission.missionName);
			return true;
		}

		int missionIndex = 0;
		foreach (Mission m in missionPool.missions)
		{
			if (m.id == mission.id)
			{
				if (missionIndex >= missionPool.missionsUnlocked)
				{
					return true;
				}
				return false;
			}
			else if (m.hardcoreVersion != null && m.hardcoreVersion.id == mission.id)
			{
				if (missionIndex >= missionPool.hardcoreMissionsUnlocked)
				{
					return true;
				}
				return false;
			}
			++missionIndex;
		}
		
		Debug.LogError("Mission " + mission.missionName + " not found in pool " + missionPool.nameKey);
		return true;
	}


	/// <summary>
	/// Passes the mission's description key on as the income source name for analytics.
	/// </summary>
	internal void GiveRewards(Serializer.Mission mission, bool giveCoins)
	{
		GiveRewards(mission.rewards, giveCoins, mission.missionDescription);
	}
	
	/// <summary>
	/// Coins are paid only when giveCoins is set, and each coin reward overwrites
	/// coinsAwardedFromMission, so it holds the last one. Cars and levels already owned are skipped
	/// and new ones are saved at once. Coins and upgrade points change PlayerData without saving
	/// here.
	/// </summary>
	internal void GiveRewards(Serializer.Mission.Reward[] rewards, bool giveCoins, string descriptionKey = "")
	{
		foreach (Mission.Reward r in rewards)
		{
			if (r.type == Mission.RewardType.Coins)
			{
				if (giveCoins)
				{
					coinsAwardedFromMission = r.value * GetRewardMultiplier();
					PlayerData.coins += r.value * GetRewardMultiplier();
					GotIncomeFromSource(r.value * GetRewardMultiplier(), descriptionKey);
					AddCoins(coinsAwardedFromMission);
				}
			}
			else if (r.type == Mission.RewardType.Car)
			{
				if (!PlayerData.openCarIds.Contains(r.value))
				{
					AddItemToPlayersCollection(ItemType.Car, r.value, true);
				}
			}
			else if (r.type == Mission.RewardType.Level)
			{
				if (!PlayerData.openLevelIds.Contains(r.value))
				{
					AddItemToPlayersCollection(ItemType.Level, r.value, true);
				}
			}
			else if (r.type == Mission.RewardType.BossAchievement)
			{
				// No longer needed
			}
			else if (r.type == Mission.RewardType.UpgradePoints)
			{
				// A zero entry is created first because += on a missing dictionary key throws.
				if(!PlayerData.characterUpgradePoints.ContainsKey(r.characterId))
				{
					PlayerData.characterUpgradePoints.Add(r.characterId, 0);		
				}
				PlayerData.characterUpgradePoints[r.characterId] += r.value;
			}
		}
	}

	/// <summary>
	/// The source is appended to the event name, so each source reports as its own event.
	/// </summary>
	public void GotIncomeFromSource(int income, string source)
	{
		AnalyticsController.Event("Income from " + source, new string[]{"Income"}, new Dictionary<string, string>{{"value", income.ToString()}});
	}
	
	public bool DeviceCanHandleFullScreenBlur()
	{
		return false;
	}

	public bool DeviceCanHandleNormalMaps()
	{
		return false;
	}

	public void StopEveryplayRecordingAfterDelay(float delay)
	{
		// Invoke finds the method by its name string, so renaming StopEveryplayRecording silently
		// stops this from working.
		Invoke("StopEveryplayRecording", delay);
	}

	private void StopEveryplayRecording()
	{
		_everyplayManager.StopRecording();
	}
	
	/// <summary>
	/// The job's OnFinished stores the result in daStoreInfo; nothing else happens here once it
	/// ends.
	/// </summary>
	private IEnumerator CheckStoreForUpdates()
	{
		GetStoreVersion getStoreVersionJob = new GetStoreVersion();
		getStoreVersionJob.Start();
		
		yield return StartCoroutine(getStoreVersionJob.WaitFor());
	}
	
	private void OnDestroy()
	{
		Debug.LogWarning("Game manager is destroyed!");
	}

	///
	/// Thread for getting the country code
	///
	public class GetGeoLocation : ThreadedJob 
	{	
		private string _countryCode = CurrentBundleVersion.version;
		private string _error = String.Empty;

		/// <summary>
		/// Any failure is kept in _error instead of being logged here, and OnFinished then leaves
		/// the stored country code untouched.
		/// </summary>
		protected override void ThreadFunction()
		{	
			WebClient client = new WebClient ();
			string uri = "http://freegeoip.net/json/";
			
			string reply;
			
			try
			{
				reply = client.DownloadString(uri);
			}
			catch (WebException)
			{
				_error = "Error downloading the resource: " + uri;
				return;
			}
			catch (NotSupportedException)
			{
				_error = "WebClient.DownloadString doesn't support calling simultaneously from multiple threads";
				return;
			}
			
			JSONNode json = null;
			
			try
			{
				json = JSON.Parse(reply);
			}
			catch (Exception)
			{
				_error = "SimpleJSON.JSON.Parse Exception";
				return;
			}
			
			try
			{
				_countryCode = json["country_code"];
			}
			catch (Exception)
			{
				_error = "Value not found in JSON";
			}
		}

		/// <summary>
		/// Writes the code into PlayerData only when no error was recorded; CheckGeoLocation saves
		/// the game afterwards.
		/// </summary>
		protected override void OnFinished()
		{
			if (!_error.Equals(String.Empty))
			{
				Debug.LogError(_error);
				return;
			}
			
			SingletonBase<GameManager>.Instance.PlayerData.countryCode = _countryCode;
			Debug.Log ("Country code: " + _countryCode);
		}
	}

	/// <summary>
	/// Gets the store version.
	/// </summary>
	public class GetStoreVersion : ThreadedJob
	{	
		private string _storeVersion = CurrentBundleVersion.version;
		private string _error	= String.Empty;
		
		/// <summary>
		/// Downloads the store page and takes the text between softwareVersion"&gt; and the next
		/// &lt;, trimmed. With no match the version stays at the current bundle version, so no
		/// update is flagged.
		/// </summary>
		protected override void ThreadFunction()
		{
			WebClient client = new WebClient ();
			
			string uri = "https://play.google.com/store/apps/details?id=com.example.driveaheadsports&hl=en";
			string reply;
			
			try
			{
				reply = client.DownloadString(uri);
			}
			catch (WebException)
			{
				_error = "Error downloading the resource: " + uri;
				return;
			}
			catch (NotSupportedException)
			{
				_error = "WebClient.DownloadString doesn't support calling simultaneously from multiple threads";
				return;
			}

			Regex rgx = new Regex("\"softwareVersion\">(.*?)<");
			Match matchResult = rgx.Match(reply);
			if (matchResult.Success)
			{
				_storeVersion = matchResult.Groups[1].ToString();
				_storeVersion = _storeVersion.Trim();
			}
		}
		
		/// <summary>
		/// The raw store text is stored even when it isn't a valid version, but updateAvailable is
		/// set only when it parses as a version above the running one; the validity check keeps
		/// int.Parse in VersionIsOlderThan from throwing.
		/// </summary>
		protected override void OnFinished()
		{
			if (!_error.Equals(String.Empty))
			{
				Debug.LogError(_error);
				return;
			}

			SingletonBase<GameManager>.Instance.daStoreInfo.currentStoreVersion = _storeVersion;
			
			if (GameManager.IsVersionStringValid(_storeVersion))
			{
				if (GameManager.VersionIsOlderThan(CurrentBundleVersion.version, _storeVersion))
				{
					SingletonBase<GameManager>.Instance.daStoreInfo.updateAvailable = true;
				}
			}

			Debug.Log ("Store version: " + _storeVersion);
		}
	}
}
