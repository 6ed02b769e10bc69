/*
 * Sets up the game scene from the match settings. It picks or randomizes the level, instantiates
 * it and marks it active, then adds the scene component for the mode: football, KOTH or classic.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class Loader : MonoBehaviour
{
    public const string SCENE_MANAGER_NAME = "SceneManager";

    private void Awake()
    {
        GameManager gman = GameManager.Instance;
        GameManager.MatchSettings settings = gman.matchSettings;
        // Football applies either as its own mode or as the football variant of multiplayer.
        bool football = settings.gameMode == GameMode.Football ||
            (settings.gameMode == GameMode.Multiplayer && gman.multiplayerSettings.multiplayerMode == GameManager.MultiplayerMode.Football);

        // Level 0 means no fixed level, so one of the player's open levels is chosen at random.
        int levelId = settings.level != 0 ? settings.level : RandomOwnedLevel(gman, football);
        GameObject level = Instantiate(gman.GetLevel(levelId).gameObject);
        level.name = "Level";
        level.SetActive(true);
        gman.SetActiveLevel(levelId);

        BaseScene scene;
        if (football)
        {
            scene = gameObject.AddComponent<FootballScene>();
        }
        else if (settings.gameMode == GameMode.Koth)
        {
            scene = gameObject.AddComponent<KothScene>();
        }
        else
        {
            scene = gameObject.AddComponent<ClassicScene>();
        }

        (scene as FootballScene)?.SetCars(settings.p1Car, settings.p2Car, scene.mapScript.SpawnPositionP1, scene.mapScript.SpawnPositionP2, settings.p1AIOn, settings.p2AIOn);
    }

    private static int RandomOwnedLevel(GameManager gman, bool football)
    {
        List<int> levels = new List<int>();
        foreach (int id in gman.PlayerData.openLevelIds)
        {
            // For football, only arenas of the Football type qualify; otherwise every open level
            // does.
            if (!football || gman.GetLevel(id).GetLevelType() == Arena.LevelType.Football)
            {
                levels.Add(id);
            }
        }
        // The integer overload's upper bound is exclusive, so every index in the list can be
        // chosen.
        return levels[Random.Range(0, levels.Count)];
    }
}
