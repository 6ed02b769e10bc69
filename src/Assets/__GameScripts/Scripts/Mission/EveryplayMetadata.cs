/*
 * Plain container describing one recorded match: cars, helmets, level, mission and daily challenge
 * keys, scores, stars, hazards and outcome details. It has no behaviour beyond its constructor's
 * starting values.
 */
using Utils;

public class EveryplayMetadata
{
    public int car1Id;
    public int car2Id;
    public int levelId;
    public string missionNameKey;
    public int missionId;
    public string dailyChallengeNameKey;
    public bool missionCompleted;
    public int blueStars;
    public int redStars;
    public int kothScore;
    public int minesExploded;
    public int minesOnField;
    public bool cowMeteors;
    public int helmet1Id;
    public int helmet2Id;
    public int footballScore1;
    public int footballScore2;
    public int humanPlayers;
    public GameMode gameMode;
    public bool headlightsOn;
    public int missionPool;
    public int winner;
    public string deathBy;
    public bool outsideScreen;
    public int suddenDeathActivations;
    public int wheelsLost;
    public int asteroidsFallen;
    public bool gotToParadiseIsland;
    public bool helmetInsideCar;

    /// <summary>
    /// IDs, star counts, scores, mine counts and missionPool start at -1, while human players,
    /// winner and the event counters start at 0 and the flags at false. A -1 can therefore be told
    /// apart from a real zero.
    /// </summary>
    public EveryplayMetadata()
    {
        car1Id = -1;
        car2Id = -1;
        levelId = -1;
        missionNameKey = null;
        missionId = -1;
        dailyChallengeNameKey = null;
        missionCompleted = false;
        blueStars = -1;
        redStars = -1;
        kothScore = -1;
        minesExploded = -1;
        minesOnField = -1;
        cowMeteors = false;
        helmet1Id = -1;
        helmet2Id = -1;
        footballScore1 = -1;
        footballScore2 = -1;
        humanPlayers = 0;
        gameMode = GameMode.Classic;
        headlightsOn = false;
        missionPool = -1;
        winner = 0;
        deathBy = null;
        outsideScreen = false;
        suddenDeathActivations = 0;
        wheelsLost = 0;
        asteroidsFallen = 0;
        gotToParadiseIsland = false;
        helmetInsideCar = false;
    }
}
