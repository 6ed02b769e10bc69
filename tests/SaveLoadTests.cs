/*
 * Drives the game through start, quit and restart against a save directory and checks the player
 * data that results: a new save on first run, edits surviving a reload with a backup written,
 * starting values that depend on the build, numeric version comparison, the store-update offer,
 * migration of older saves and recovery from an unreadable save file. Each test starts the game
 * itself through the base-class helpers.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class SaveLoadTests : GameTest
{
    [Fact]
    public void FirstStartCreatesTheSaveAndTheNextStartLoadsIt()
    {
        // With no save file, the first start is expected to write one and seed 200 coins with car
        // id 5 open; the edits below must come back after the restart.
        Start();
        Assert.True(Gm.FirstRun);
        Assert.True(File.Exists(Path.Combine(DataDir, "gamedatau")));
        Assert.Equal(200, Data.coins);
        Assert.Contains(5, Data.openCarIds);
        Data.coins = 321;
        Data.massLevels[4] = 2;
        string challenge = Data.dailyChallenge.descriptionKey;

        EngineLoop.Quit();
        // Play time is stored in hours, so 7200 seconds of game time reads 2.0, compared to six
        // decimal places.
        Assert.Equal(Time.time / 3600f, Saved.statistics.TotalPlayTimeHours, 6);
        Start();

        Assert.False(Gm.FirstRun);
        Assert.Equal(321, Data.coins);
        Assert.True(File.Exists(Path.Combine(DataDir, "backup1")));
        // SetEquals ignores order and duplicates, so this pins only which level ids are open.
        Assert.True(Data.openLevelIds.SetEquals(new[] { 51, 95 }));
        Assert.Equal(2, Data.massLevels[4]);
        Assert.Equal(5, Data.characterUpgradePoints.Count);
        Assert.Equal(challenge, Data.dailyChallenge.descriptionKey);
    }

    [Theory]
    [InlineData(false, 200, 0, false)]
    [InlineData(true, 10000, 100, true)]
    public void ANewSaveAndTheLobbyHudFollowTheBuild(bool development, int coins, int points, bool hud)
    {
        // A development start gives 10000 coins, 100 points per character and both lobby HUDs
        // shown; a release start gives 200 coins, 0 points and no HUD.
        Start(development);

        Assert.Equal(coins, Data.coins);
        Assert.All(Data.characterUpgradePoints.Values, p => Assert.Equal(points, p));
        Assert.Equal(hud, Find<NetworkManagerHUD>("GameManager").showGUI);
        Assert.Equal(hud, ((NetworkLobbyManager)NetworkManager.singleton).showLobbyGUI);
        Assert.Equal(1, PlayerPrefs.GetInt("MusicEnabled"));
        Assert.Equal(-1, PlayerPrefs.GetInt("EveryplayEnabled"));
    }

    /// <summary>
    /// Parts compare as numbers, so 1.10 is newer than 1.9, and a missing part counts as zero, so
    /// 1.14 equals 1.14.0.
    /// </summary>
    [Theory]
    [InlineData("1.14.0", "1.14.1", true, -1)]
    [InlineData("1.9", "1.10", true, -1)]
    [InlineData("1.14", "1.14.0", false, 0)]
    [InlineData("1.14.1", "1.14.0", false, 1)]
    [InlineData("2.0", "1.99.99", false, 1)]
    public void VersionsCompareByNumbers(string version, string other, bool older, int comparison)
    {
        Start();

        Assert.Equal(older, GameManager.VersionIsOlderThan(version, other));
        Assert.Equal(comparison, Gm.CompareVersion(version, other));
        // A null own version counts as older, while a null other version never does.
        Assert.True(GameManager.VersionIsOlderThan(null, other));
        Assert.False(GameManager.VersionIsOlderThan(version, null));
    }

    [Theory]
    [InlineData("1.15", true)]
    [InlineData("1.14.0", false)]
    [InlineData("1.x.0", false)]
    [InlineData("1.2.3.4", false)]
    public void OnlyAValidNewerStoreVersionOffersTheUpdate(string storeVersion, bool offered)
    {
        Start();
        var job = new GameManager.GetStoreVersion();
        BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
        // Reflection writes the private result field and calls the private completion handler, so
        // the update check finishes without a network request.
        job.GetType().GetField("_storeVersion", flags).SetValue(job, storeVersion);
        job.GetType().GetMethod("OnFinished", flags).Invoke(job, null);

        Assert.Equal(offered, Gm.daStoreInfo.updateAvailable);
        LoadScene("Menu");
        Assert.Equal(offered, GameObject.Find("Canvas/MenuHandler/UpdatePopup") != null);
        if (offered)
        {
            Assert.Equal("1.14.0 → 1.15", Find<UnityEngine.UI.Text>("Canvas/MenuHandler/UpdatePopup/Description").text);
            Click("Canvas/MenuHandler/UpdatePopup/Button2");
            Assert.Contains("Application.OpenURL: https://play.google.com/store/apps/details?id=com.pribevik.driveaheadsports", Log);
            Assert.False(Gm.daStoreInfo.updateAvailable);
        }
    }

    [Fact]
    public void LoadingAnOlderSaveAddsTheMissingUpgradePointKey()
    {
        Start();
        Data.characterUpgradePoints.Remove(4);
        // A 1.12 save gets the missing key 4 with 0 points and the current version, but keeps ad
        // network id 0; only the 1.10 save below gets an id from 1 to 3.
        Data.saveVersion = "1.12";

        Restart();

        Assert.Equal(0, Data.characterUpgradePoints[4]);
        Assert.Equal(CurrentBundleVersion.version, Saved.saveVersion);
        Assert.Equal(0, Data.adNetworkId);

        Data.saveVersion = "1.10";
        Restart();

        Assert.InRange(Saved.adNetworkId, 1, 3);
        Assert.Equal(CurrentBundleVersion.version, Saved.saveVersion);
    }

    [Fact]
    public void ADamagedSaveStartsANewGame()
    {
        // Unreadable contents must not stop startup: the failure is logged and the game behaves as
        // a first run.
        File.WriteAllText(Path.Combine(DataDir, "gamedatau"), "not a save");

        Start();

        Assert.True(Gm.FirstRun);
        Assert.Equal(200, Data.coins);
        Assert.Contains("Save file load failed", Log);
        Assert.True(Find("Canvas/MenuHandler/MainMenu").activeSelf);
    }
}
