/*
 * Serializable save data for one player: coins, opened cars and levels, upgrade levels,
 * statistics, daily challenge state and first-time flags. A new instance starts with empty
 * collections, a fresh Statistics object and gameDifficulty 1. The two challenge fields stay null,
 * and newSportsChallengeTime holds DateTime's default, until they are assigned.
 */
using System;
using System.Collections.Generic;
using Serializer;
using Utils;

[Serializable]
public class PlayerDataObject
{
	public int coins;
	public HashSet<int> openCarIds = new HashSet<int>();
	public HashSet<int> openLevelIds = new HashSet<int>();
	/// <summary>
	/// Each of these dictionaries maps an integer id to an integer count or level.
	/// </summary>
	public SerializableDictionary<int, int> characterUpgradePoints = new SerializableDictionary<int, int>();
	public SerializableDictionary<int, int> massLevels = new SerializableDictionary<int, int>();
	public SerializableDictionary<int, int> accelerationLevels = new SerializableDictionary<int, int>();
	public SerializableDictionary<int, int> handlingLevels = new SerializableDictionary<int, int>();
	public string saveVersion;
	public int gamePhase;
	public bool FirstMatch;
	public Statistics statistics = new Statistics();
	public bool fbLikeRewardReclaimed;
	public bool askLogin;
	public int adNetworkId;
	public string countryCode;
	public DailyChallenge dailyChallenge;
	public DailySportsChallenge dailySportsChallenge;
	public DateTime newSportsChallengeTime;
	public bool waitingForNewLevel;
	public List<string> previousDailyChallenges = new List<string>();
	public List<string> completedDailyChallenges = new List<string>();
	public HashSet<int> completedDailyMissions = new HashSet<int>();
	public HashSet<string> seenGuideItems = new HashSet<string>();
	public int twovstwocounter;
	public int gameDifficulty = 1;
	public bool firstUpgradePointWon;
	public bool firstLevelWon;
	public bool firstCarWon;
}
