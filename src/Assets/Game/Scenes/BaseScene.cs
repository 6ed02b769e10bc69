/*
 * Base class for a game scene's controller, which runs a match as a series of rounds. OnEnable
 * freezes time. StartGame unfreezes it, resets scores and mission progress, and starts the first
 * round. While a round runs, Update advances the sudden-death and win-by-time clocks. Each frame
 * it also hands the helmet hits gathered by HelmetHit to the subclass's HandleHits and then clears
 * them. EndRound counts the round in the mission counters, then either ends the game or starts the
 * next round after 2 seconds. In multiplayer the host starts play once both players are ready, and
 * LocalPlayer flips player numbers on a pure client.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public abstract class BaseScene : MonoBehaviour
{
    public static event Action<GameStateEvent> GameStateChanged;
    public static event Action<int, int, bool> PlayerScored;

    /// <summary>
    /// Starts true, so hits and timers are ignored until RestartRound. EndRound, EndGame and Retry
    /// set it back to true.
    /// </summary>
    public bool roundOver = true;
    public List<CarBehavior> cars = new List<CarBehavior>();
    public Arena mapScript;

    protected GameManager _gman;
    protected Serializer.RoundSettings _roundSettings;
    /// <summary>
    /// Helmets of cars other than local player 1's that were hit this frame, each held once.
    /// HelmetHit fills the list and Update clears it after HandleHits.
    /// </summary>
    protected List<GameObject> _aiHelmetsHit = new List<GameObject>();
    protected bool _helmet1Hit;
    protected int _currentGameDifficulty;
    protected float _suddenDeathTimer;

    private float _roundTime;
    private bool _statisticsUpdated;
    private Coroutine _nextRoundRoutine;
    /// <summary>
    /// Spawn count per player number, used by LoadCar to give repeated spawns distinct names.
    /// RemoveAllCars zeroes it.
    /// </summary>
    private readonly int[] _carsLoaded = new int[3];

    protected virtual void OnEnable()
    {
        _gman = GameManager.Instance;
        mapScript = FindObjectOfType<Arena>();
        _roundSettings = _gman.GetCurrentRoundSettings();
        // Time.timeScale stays 0 until StartGame, so physics and the WaitForSeconds delays below
        // wait too.
        Pause();
    }

    protected virtual void Start()
    {
        // Multiplayer with no client connection yet: shows the search screen and lets
        // NetworkConnector look for a game.
        if (_gman.matchSettings.gameMode == Utils.GameMode.Multiplayer && !NetworkClient.active)
        {
            GameObject searchScreen = FindObjectOfType<GameUI>().multiplayerInfoScreen;
            searchScreen.SetActive(true);
            FindObjectOfType<NetworkConnector>().FindGame(searchScreen);
        }
    }

    protected virtual void Update()
    {
        // Runs only on the host. Once its own Multiplayer and the other connected one are both
        // ready, it starts the game locally and on clients by RPC.
        if (NetworkServer.active && MyNetworkManager.HostPlayer != null && MyNetworkManager.HostPlayer.readyToPlay)
        {
            Multiplayer client = ClientPlayer();
            if (client != null && client.readyToPlay)
            {
                FindObjectOfType<GameUI>().OnTutorialButtonClick();
                MyNetworkManager.HostPlayer.CallRpcStartGame();
            }
        }

        if (!roundOver)
        {
            UpdateRoundTimers();
        }

        // HandleHits is called even between rounds, but HelmetHit adds nothing then. Clearing
        // right after means each hit is handled in exactly one frame.
        HandleHits();
        _aiHelmetsHit.Clear();
        _helmet1Hit = false;
    }

    private void UpdateRoundTimers()
    {
        if (_roundSettings.suddenDeathEnabled && _suddenDeathTimer > 0f)
        {
            // A tick fires only when the whole-second count drops. Example: 3.2 to 3.18 stays at
            // 4, so there is no tick; 3.01 to 2.99 ticks 3 and plays the counter sound; reaching 0
            // or below ticks 0 and starts sudden death, after which the timer stops.
            int secondsBefore = Mathf.CeilToInt(_suddenDeathTimer);
            _suddenDeathTimer -= Time.deltaTime;
            int secondsLeft = Mathf.Max(0, Mathf.CeilToInt(_suddenDeathTimer));
            if (secondsLeft != secondsBefore)
            {
                OnSuddenDeathTimerTick(secondsLeft);
            }
        }

        if (_roundSettings.winByTime)
        {
            _roundTime += Time.deltaTime;
            // When the round clock reaches winTime, the configured player scores 0 with a win. The
            // round counts as a success only if that player is player 1 locally.
            if (_roundTime >= _roundSettings.winTime)
            {
                bool p1Wins = _roundSettings.playerToWinByTime == 1;
                OnPlayerScored(p1Wins ? 1 : 2, 0, true);
                EndRound(LocalPlayer(p1Wins ? 1 : 2) == 1);
            }
        }
    }

    public void HelmetHit(HelmetBehavior helmet)
    {
        if (roundOver)
        {
            return;
        }

        // A hit on local player 1's car only raises a flag; helmets of other cars are listed for
        // HandleHits.
        if (LocalPlayer(helmet.GetComponentInParent<CarBehavior>().GetPlayer()) == 1)
        {
            _helmet1Hit = true;
        }
        else if (!_aiHelmetsHit.Contains(helmet.gameObject))
        {
            _aiHelmetsHit.Add(helmet.gameObject);
        }
    }

    public virtual void StartGame()
    {
        Unpause();
        _gman.footballScore1 = 0;
        _gman.footballScore2 = 0;
        // Difficulty is fixed for the whole game when it starts.
        _currentGameDifficulty = _gman.PlayerData.gameDifficulty;
        _statisticsUpdated = false;

        Serializer.Mission mission = _gman.currentMission;
        // An active mission's progress starts from zero for each new game.
        if (mission != null && mission.active)
        {
            mission.completed = false;
            mission.p2PoolIndex = 0;
            foreach (Serializer.Mission.EndCondition condition in mission.endConditions)
            {
                condition.amountComplete = 0;
            }
        }

        RaiseGameStateChanged(GameStateEvent.GameStarted);
        RestartRound();
    }

    public void Pause()
    {
        Time.timeScale = 0f;
    }

    public void Unpause()
    {
        Time.timeScale = 1f;
    }

    public virtual void Retry()
    {
        // Cancels a pending next round, so it cannot destroy cars or restart the round after the
        // retry.
        if (_nextRoundRoutine != null)
        {
            StopCoroutine(_nextRoundRoutine);
            _nextRoundRoutine = null;
        }

        RemoveAllCars();
        roundOver = true;

        Multiplayer player = _gman.multiplayerSettings.player;
        if (_gman.matchSettings.gameMode == Utils.GameMode.Multiplayer && player != null)
        {
            player.SetReadyToPlay();
        }
    }

    public void Back()
    {
        // Time is unfrozen first, because a paused scale of 0 would otherwise carry over into the
        // menu.
        Unpause();
        SceneManager.LoadScene("Menu");
        _gman.activeScene = Utils.Scenes.Menu;
    }

    public void PlayReplay()
    {
        Everyplay.PlayLastRecording();
    }

    protected virtual void RestartRound()
    {
        roundOver = false;
        _helmet1Hit = false;
        _aiHelmetsHit.Clear();
        _roundTime = 0f;
        // Settings are fetched anew for each round and read by UpdateRoundTimers until the next
        // restart.
        _roundSettings = _gman.GetCurrentRoundSettings();

        mapScript.StopSuddenDeath();
        if (_roundSettings.suddenDeathEnabled)
        {
            // The round's own time wins over the arena's when overrideSuddenDeathTime is set. The
            // immediate tick plays the counter sound for 3 seconds or less and starts sudden death
            // at once for 0.
            _suddenDeathTimer = _roundSettings.overrideSuddenDeathTime ? _roundSettings.suddenDeathTime : mapScript.suddenDeathTime;
            OnSuddenDeathTimerTick(Mathf.CeilToInt(_suddenDeathTimer));
        }
        Collectable.SpawnForMission(this);

        RaiseGameStateChanged(GameStateEvent.RoundStarted);
    }

    protected abstract void HandleHits();

    /// <summary>
    /// The base treats every game as a single round: EndRound ends the game at once unless a
    /// subclass overrides this.
    /// </summary>
    protected virtual bool IsGameOver()
    {
        return true;
    }

    protected virtual void EndRound(bool success)
    {
        // Guards against a second end in the same round, such as a win by time and a hit in one
        // frame, so a round is counted once.
        if (roundOver)
        {
            return;
        }

        roundOver = true;
        // A round counts as won only on success with local player 1's helmet not hit this frame;
        // otherwise it counts as lost.
        IncreaseMissionEndCondition(success && !_helmet1Hit ? Serializer.Mission.EndConditionType.WinRounds : Serializer.Mission.EndConditionType.LoseRounds, 1);
        RaiseGameStateChanged(GameStateEvent.RoundEnded);

        if (IsGameOver())
        {
            EndGame();
        }
        else
        {
            // Kept so Retry can cancel it. The 2 s delay is in scaled time.
            _nextRoundRoutine = StartCoroutine(StartNextRound(2f));
        }
    }

    private IEnumerator StartNextRound(float delay)
    {
        yield return new WaitForSeconds(delay);

        // Old cars are destroyed before the next round begins.
        RemoveAllCars();
        _nextRoundRoutine = null;
        RestartRound();
    }

    private void RemoveAllCars()
    {
        foreach (CarBehavior car in cars)
        {
            Destroy(car.gameObject);
        }
        cars.Clear();
        Array.Clear(_carsLoaded, 0, _carsLoaded.Length);
    }

    protected virtual void EndGame()
    {
        roundOver = true;

        // The flag is set only by the base UpdatePlayerStatistics, so an override that skips base
        // runs again on every EndGame.
        if (!_statisticsUpdated)
        {
            UpdatePlayerStatistics();
        }
        Serializer.Mission mission = _gman.currentMission;
        if (mission != null && mission.active && mission.completed)
        {
            // MissionCompleted clears firstCompletion for a daily mission already done on that date.
            mission.firstCompletion = true;
            // Rewards are given only if MissionCompleted leaves firstCompletion true.
            _gman.MissionCompleted(mission);
            if (mission.firstCompletion)
            {
                _gman.GiveRewards(mission, true);
            }
        }
        _gman.UnlockItems(Utils.ItemType.Car);
        _gman.UnlockItems(Utils.ItemType.Level);

        // Saves after missions and unlocks, so the unlocks are stored too.
        _gman.SaveGame();
        RaiseGameStateChanged(GameStateEvent.GameEnded);

        // A FootballScene gets no game-over menu from here.
        if (!(this is FootballScene))
        {
            StartCoroutine(ShowGameOverMenu(2f));
        }
    }

    private IEnumerator ShowGameOverMenu(float delay)
    {
        yield return new WaitForSeconds(delay);
        FindObjectOfType<GameUI>().panelGameOverMenu.SetActive(true);
    }

    protected virtual void UpdatePlayerStatistics()
    {
        _statisticsUpdated = true;
    }

    public void IncreaseMissionEndCondition(Serializer.Mission.EndConditionType type, int amount)
    {
        Serializer.Mission mission = _gman.currentMission;
        // One result can advance up to three counters: the current mission, the daily sports
        // challenge (skipped while waitingForNewLevel) and the current daily challenge.
        if (mission != null && mission.active)
        {
            mission.IncreaseConditionTypeBy(type, amount);
        }

        if (_gman.PlayerData.dailySportsChallenge != null && !_gman.PlayerData.waitingForNewLevel)
        {
            _gman.PlayerData.dailySportsChallenge.IncreaseConditionTypeBy(type, amount);
        }

        if (_gman.CurrentDailyChallenge != null)
        {
            _gman.CurrentDailyChallenge.IncreaseConditionTypeBy(type, amount);
        }
    }

    protected void SetMissionEndConditionUpTo(Serializer.Mission.EndConditionType type, int amount)
    {
        Serializer.Mission mission = _gman.currentMission;
        if (mission != null && mission.active)
        {
            // Unlike IncreaseMissionEndCondition, this leaves the daily sports challenge
            // untouched.
            mission.SetConditionTypeUpTo(type, amount);
        }

        if (_gman.CurrentDailyChallenge != null)
        {
            _gman.CurrentDailyChallenge.SetConditionTypeUpTo(type, amount);
        }
    }

    protected void OnPlayerScored(int player, int score, bool playerWon)
    {
        // Local listeners get local numbering, while the RPC sends the host's numbering for the
        // client to convert.
        PlayerScored?.Invoke(LocalPlayer(player), score, playerWon);
        if (NetworkServer.active && MyNetworkManager.HostPlayer != null)
        {
            MyNetworkManager.HostPlayer.CallRpcPlayerScored(player, score);
        }
    }

    // On the client, player 1 of the UI and of the round's outcome is its own car, the host's player 2.
    protected static int LocalPlayer(int player)
    {
        // On a pure client 1 becomes 2 and 2 becomes 1, and 0 stays 0. On the host or offline the
        // number is unchanged.
        return NetworkClient.active && !NetworkServer.active && player != 0 ? 3 - player : player;
    }

    private static Multiplayer ClientPlayer()
    {
        // The first Multiplayer that is not the host's, or null when there is none.
        foreach (Multiplayer player in FindObjectsOfType<Multiplayer>())
        {
            if (player != MyNetworkManager.HostPlayer)
            {
                return player;
            }
        }
        return null;
    }

    protected void OnSuddenDeathTimerTick(int secondsLeft)
    {
        if (secondsLeft <= 0)
        {
            mapScript.StartSuddenDeath();
        }
        else if (secondsLeft <= 3)
        {
            AudioManager.Instance.FXPlayOneShot("Sudden_Death_Counter", 1f, 1f, 0f);
        }
    }

    protected CarBehavior LoadCar(int carId, int helmetId, int player, bool ai, Vector3 position)
    {
        Multiplayer multiplayer = null;
        if (_gman.matchSettings.gameMode == Utils.GameMode.Multiplayer)
        {
            // In multiplayer the networked player's chosen car replaces carId: the host's for
            // player 1, the other player's for player 2.
            multiplayer = player == 1 ? MyNetworkManager.HostPlayer : ClientPlayer();
            carId = multiplayer.car;
        }
        // Id 0 picks a random car from the player's open cars.
        if (carId == 0)
        {
            List<int> ownedCars = new List<int>(_gman.PlayerData.openCarIds);
            carId = ownedCars[UnityEngine.Random.Range(0, ownedCars.Count)];
        }

        CarBehavior prefab = _gman.GetCar(carId);
        // Helmet -1 means the car's default helmet and 0 means a random one from all helmets.
        if (helmetId == -1)
        {
            helmetId = prefab.defaultHelmet;
        }
        else if (helmetId == 0)
        {
            helmetId = StaticDataObjects.Helmets[UnityEngine.Random.Range(0, StaticDataObjects.Helmets.Length)].id;
        }

        GameObject carObject = Instantiate(prefab.gameObject, position, Quaternion.identity);
        int loaded = ++_carsLoaded[player];
        // For example, the first player-1 car is "CarP1" and the second one before RemoveAllCars
        // is "CarP1-2".
        carObject.name = loaded == 1 ? "CarP" + player : "CarP" + player + "-" + loaded;
        carObject.SetActive(true);
        CarBehavior car = carObject.GetComponent<CarBehavior>();

        // On the host, player 1's car gets no Multiplayer. Other cars in multiplayer get their
        // player's Multiplayer, and offline every car gets null.
        car.InitCar(player, helmetId, ai, player == 1 && NetworkServer.active ? null : multiplayer);
        cars.Add(car);

        if (player == 1)
        {
            _gman.SetActiveP1Car(carId);
        }
        else
        {
            _gman.SetActiveP2Car(carId);
        }
        return car;
    }

    protected virtual void RemoveCar(GameObject car, float delay)
    {
        CarBehavior carBehavior = car.GetComponent<CarBehavior>();
        // Taken off the list at once, so RemoveAllCars will not destroy it a second time.
        cars.Remove(carBehavior);
        OnCarRemoved(carBehavior);
        // The delay is split in halves for the fade, and the object is destroyed at the full
        // delay. Example: 2 gives FadeOut(1, 1) and destruction after 2 s.
        carBehavior.FadeOut(delay * 0.5f, delay * 0.5f);
        Destroy(car, delay);
    }

    protected void OnCarRemoved(CarBehavior car)
    {
        car.alive = false;
    }

    private void RaiseGameStateChanged(GameStateEvent gameStateEvent)
    {
        GameStateChanged?.Invoke(gameStateEvent);
    }
}
