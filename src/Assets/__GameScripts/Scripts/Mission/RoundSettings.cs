/*
 * Serializable round rules. The constructor starts from the Koth defaults, and for any other mode
 * turns off enemy spawns, makes a hit on player 2 end the game, turns off sudden-death retract and
 * reset, and enables sudden death except in Football. SettingsWithAction builds the Koth defaults
 * and lets a callback change them.
 */
using System;
using Utils;

namespace Serializer {
[Serializable]
public class RoundSettings {
    public float spawnInterval;
    public int scoreToEndGame;
    public int spawnEnemies;
    public SerializableSet<string> suddenDeathTypes;
    public bool p2HitEndsGame;
    public bool suddenDeathEnabled;
    public bool suddenDeathRetracts;
    public bool suddenDeathResets;
    public float suddenDeathResetTime;
    public bool fastRetractEnabled;
    public bool winByTime;
    public int playerToWinByTime;
    public int winTime;
    public bool overrideSuddenDeathTime;
    public float suddenDeathTime;
    public bool winByCollectingItems;
    public int itemsToCollect;

    public RoundSettings(GameMode mode) {
        // Defaults come first, so other modes only override the five fields below.
        DefaultKothModeSettings();
        if (mode != GameMode.Koth) {
            spawnEnemies = 0;
            p2HitEndsGame = true;
            // Classic gets sudden death, Football does not.
            suddenDeathEnabled = mode != GameMode.Football;
            suddenDeathRetracts = false;
            suddenDeathResets = false;
        }
    }

    public static RoundSettings SettingsWithAction(Action<RoundSettings> action) {
        // Always starts from the Koth defaults; action must be non-null.
        RoundSettings settings = new RoundSettings(GameMode.Koth);
        action.Invoke(settings);
        return settings;
    }

    public void DefaultKothModeSettings() {
        spawnInterval = 10.0f;
        scoreToEndGame = 0;
        spawnEnemies = -1;
        suddenDeathTypes = new SerializableSet<string>();
        p2HitEndsGame = false;
        suddenDeathEnabled = true;
        suddenDeathRetracts = true;
        suddenDeathResets = true;
        suddenDeathResetTime = 10.0f;
        fastRetractEnabled = false;
        winByTime = false;
        playerToWinByTime = 0;
        winTime = 0;
        overrideSuddenDeathTime = false;
        suddenDeathTime = 30.0f;
        winByCollectingItems = false;
        itemsToCollect = 0;
    }
}
}
