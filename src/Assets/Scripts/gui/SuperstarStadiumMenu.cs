/*
 * Screen for the daily mission: each Show gets the mission for the server or device time and fills
 * in its name, description and completed mark. OnClickPlay then activates that mission, fills the
 * match settings with random picks from its pools and loads the Game scene.
 */
using System.Collections;
using Serializer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SuperstarStadiumMenu : MenuScreenBase
{
    public Text missionName;
    public LocalizedLabel missionDescription;
    public GameObject completedMark;

    private Mission _mission;

    public override void Show()
    {
        base.Show();
        _mission = _gman.GetDailyMission(_gman.GetServerOrDeviceTime());
        missionName.text = _mission.missionName;
        missionDescription.SetKey(_mission.missionDescription, _mission.missionDescriptionReplaceStrings);
        completedMark.SetActive(_gman.IsDailyMissionCompleted(_mission));
    }

    public void OnClickPlay()
    {
        // Relies on Show having run first to set _mission.
        _mission.active = true;
        _gman.currentMission = _mission;
        GameManager.MatchSettings settings = _gman.matchSettings;
        settings.gameMode = _mission.gameMode;
        settings.p1Car = Pick(_mission.carPoolP1);
        settings.p1Helmet = Pick(_mission.helmetPoolP1);
        settings.p2Car = Pick(_mission.carPoolP2);
        settings.p2Helmet = Pick(_mission.helmetPoolP2);
        settings.level = Pick(_mission.levelPool);
        SceneManager.LoadScene("Game");
        _gman.activeScene = Utils.Scenes.Main;
    }

    private static int Pick(ArrayList pool)
    {
        // With int arguments Random.Range excludes the upper bound, so the index is 0 to Count -
        // 1; the pool must be non-empty and hold boxed ints.
        return (int)pool[Random.Range(0, pool.Count)];
    }
}
