/*
 * Serializable player statistics counters, plus a play count for each car keyed by car id.
 */
using System;
using Utils;

namespace Serializer {
[Serializable]
public class Statistics {
    public int footballGamesStarted;
    public float TotalPlayTimeHours;
    public int MissionCompleted;
    public int FlawlessVictories;
    public int GamesPlayed1PScore;
    public int GamesPlayed2PScore;
    public int charactersUnlocked;
    public int footballMatchesWon;
    public int football2PMatchesPlayed;
    public int dailySportsChallengesCompleted;
    public int upgradePointsUsed;
    public int DailyChallengesCompleted;
    public int HelmetSmashed;
    public int UnicornsKilled;
    public int GamesPlayed1PKot;
    public float KotAverageScore;

    public SerializableDictionary<int, int> playTimesPerCar = new SerializableDictionary<int, int>();

    public void IncreasePlayTimesToCar(int carId) {
        int times;
        // TryGetValue leaves times at 0 for a car not yet recorded, so the first call stores 1 and
        // the second 2.
        playTimesPerCar.TryGetValue(carId, out times);
        playTimesPerCar[carId] = times + 1;
    }
}
}
