/*
 * Base class for every scene test. Each instance gets its own temporary save folder, listens to
 * the engine log and offers helpers that load scenes, click UI paths, advance engine time and
 * deliver physics events. Start (or a helper built on it) must run before anything that reads
 * GameManager.Instance. Dispose removes the hooks and the folder, then fails the test if any
 * exception was logged. The helpers set static engine state such as the data path and the debug
 * flag, so tests in this assembly run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the host does, on a fresh save folder, and fails the test on any exception the engine logged.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A new Guid in "N" form gives each test instance its own save folder, so saves never carry
    /// over between tests.
    /// </summary>
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "drive-test-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Holds every logged message; tests search it for lines such as "Started host" or
    /// "Application.OpenURL".
    /// </summary>
    protected readonly List<string> Log = new List<string>();
    private readonly List<string> _exceptions = new List<string>();

    protected GameTest()
    {
        Directory.CreateDirectory(DataDir);
        Application.logMessageReceived += OnLog;
    }

    protected GameManager Gm
    {
        get { return GameManager.Instance; }
    }

    protected PlayerDataObject Data
    {
        get { return GameManager.Instance.PlayerData; }
    }

    /// <summary>
    /// Deserializes the save file "gamedatau" from disk on each read, so it shows only what has
    /// been saved; Data is the live object.
    /// </summary>
    protected PlayerDataObject Saved
    {
        get
        {
            using (FileStream file = File.OpenRead(Path.Combine(DataDir, "gamedatau")))
            {
                return (PlayerDataObject)new Utils.Binary.AheadBinaryFormatter().Deserialize(file);
            }
        }
    }

    protected void Start(bool development = false)
    {
        // The loop is reset before the data path is set. The fixed random seed makes random draws
        // repeatable; MultiplayerTests.Seed replaces it with a chosen seed.
        EngineLoop.Reset();
        Application.persistentDataPath = DataDir;
        Debug.isDebugBuild = development;
        UnityEngine.Random.InitState(7);
        SceneBuilders.Register();
        SceneManager.LoadScene("Menu");
        EngineLoop.RunFrames(3);
    }

    protected void Restart(bool development = false)
    {
        // Quits the running loop and boots again on the same DataDir, so the save file is kept.
        EngineLoop.Quit();
        Start(development);
    }

    protected void StartAtPhase(int gamePhase, bool development = false)
    {
        Start(development);
        // The phase is changed on the live data and Menu is then reloaded, so the menu is built
        // for the new phase.
        Data.gamePhase = gamePhase;
        LoadScene("Menu");
    }

    protected void StartAtSpecialOffer(Utils.GameMode mode, int level)
    {
        // Phase 2, FirstMatch false and normalMatchCounter 2 must all be set before Game loads for
        // the special-offer splash to show.
        StartAtPhase(2);
        Data.FirstMatch = false;
        Gm.normalMatchCounter = 2;
        Gm.matchSettings.gameMode = mode;
        Gm.matchSettings.level = level;
        LoadScene("Game");
    }

    protected void LoadScene(string name)
    {
        SceneManager.LoadScene(name);
        EngineLoop.RunFrames(3);
    }

    protected static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
        // Fails with the path in the message instead of returning null; GameObject.Find sees only
        // active objects.
        Assert.True(go != null, "no active object at " + path);
        return go;
    }

    protected static T Find<T>(string path) where T : Component
    {
        return Find(path).GetComponent<T>();
    }

    protected static void Click(string path)
    {
        Program.Click(path);
        // One frame after the click lets its effects show before the caller checks them.
        EngineLoop.Frame();
    }

    protected static void Wait(float seconds)
    {
        EngineLoop.RunSeconds(seconds);
    }

    protected void StartMatch(Utils.GameMode mode, bool p2AI = true, int level = 51)
    {
        GameManager.MatchSettings s = Gm.matchSettings;
        s.gameMode = mode;
        // Both players get car 5, no helmet (-1) and, by default, level 51. P1 is always human;
        // p2AI decides whether P2 is the AI.
        s.p1Car = s.p2Car = 5;
        s.p1Helmet = s.p2Helmet = -1;
        s.level = level;
        s.p1AIOn = false;
        s.p2AIOn = p2AI;
        LoadScene("Game");
        // Play begins only once the tutorial splash start button is clicked.
        Click("GameCanvas/TutorialSplash/StartButton");
    }

    protected static void Goal(int player)
    {
        // Player 1 scores through Goal1 under NewGoalRed, any other value through Goal2 under
        // NewGoalBlue. The 2.5 s wait covers the pause after a goal.
        Physics2D.DeliverTriggerEnter(Find(player == 1 ? "Level/ScoreCounter/NewGoalRed/Goal/Goal1" : "Level/ScoreCounter/NewGoalBlue/Goal/Goal2"), ScoreCounter.getBall());
        Wait(2.5f);
    }

    protected static void Hit(string helmet, string by)
    {
        Physics2D.DeliverCollisionEnter(Find(helmet), Find(by));
        EngineLoop.Frame();
    }

    protected static bool Active(string path)
    {
        // Same lookup as Find but returns false for a missing or inactive object instead of
        // failing.
        return GameObject.Find(path) != null;
    }

    protected static string TextAt(string path)
    {
        return Find<UnityEngine.UI.Text>(path).text;
    }

    private void OnLog(string message, string stackTrace, LogType type)
    {
        Log.Add(message);
        // Only Exception entries fail the test; errors and warnings are just logged.
        if (type == LogType.Exception)
        {
            _exceptions.Add(message);
        }
    }

    public void Dispose()
    {
        // Cleanup runs before the assertion, so a failing test still unhooks the log and deletes
        // its folder.
        Application.logMessageReceived -= OnLog;
        EngineLoop.Reset();
        Debug.isDebugBuild = false;
        Directory.Delete(DataDir, true);
        Assert.Empty(_exceptions);
    }
}
