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
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "drive-test-" + Guid.NewGuid().ToString("N"));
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

    protected void Start(bool development = false)
    {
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
        EngineLoop.Quit();
        Start(development);
    }

    protected void LoadScene(string name)
    {
        SceneManager.LoadScene(name);
        EngineLoop.RunFrames(3);
    }

    protected static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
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
        EngineLoop.Frame();
    }

    protected static void Wait(float seconds)
    {
        EngineLoop.RunSeconds(seconds);
    }

    private void OnLog(string message, string stackTrace, LogType type)
    {
        Log.Add(message);
        if (type == LogType.Exception)
        {
            _exceptions.Add(message);
        }
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        EngineLoop.Reset();
        Debug.isDebugBuild = false;
        Directory.Delete(DataDir, true);
        Assert.Empty(_exceptions);
    }
}
