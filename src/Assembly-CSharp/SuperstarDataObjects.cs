/*
 * Builds the superstar mode's daily mission data from a day offset. GetDateSpecificMission returns
 * a fully filled Mission for one calendar day a year and null on every other day.
 * GetMissionTypeWithSeed derives a SuperstarMissionType from the same offset, and does so
 * deterministically. The mission type cycles with the offset, while teams, arena and counts are
 * drawn from a Random seeded by that offset. Teams and Arenas build the theme tables that those
 * draws index into.
 */
using System;
using System.Collections;
using Serializer;
using Utils;

public class SuperstarDataObjects
{
	/// <summary>
	/// Order matters: GetMissionTypeWithSeed picks a member by the offset modulo the member count,
	/// so inserting or reordering members changes which type every day gets.
	/// </summary>
	public enum MissionTypes
	{
		CLASSIC_DEFAULT,
		CLASSIC_FLAWLESS,
		KOTH_DEFAULT,
		KOTH_HEADLESS,
		KOTH_KILL_ENEMIES_IN_TIME,
		KOTH_SURVIVE,
		COLLECT
	}

	private static readonly DateTime FirstMissionDate = new DateTime(2016, 4, 26);
	private const int ChristmasEnemies = 10;

	public Mission GetDateSpecificMission(int dayOffset)
	{
		// Only the day with month 12 and day 25 passes the check, so at most one offset per year
		// produces a mission.
		DateTime date = FirstMissionDate.AddDays(dayOffset);
		if (date.Month != 12 || date.Day != 25)
		{
			return null;
		}

		Mission mission = new Mission();
		// The id is offset-based so each such day gets its own id; an offset of 7 would give
		// 20107.
		mission.id = 20100 + dayOffset;
		mission.dayOffset = dayOffset;
		mission.gameMode = GameMode.Koth;
		mission.epic = true;
		mission.carPoolP1 = new ArrayList { 5 };
		mission.helmetPoolP1 = new ArrayList { 5 };
		mission.carPoolP2 = new ArrayList { 1, 2, 3, 4 };
		mission.helmetPoolP2 = new ArrayList { 25 };
		mission.levelPool = new ArrayList { 95 };
		mission.missionName = SingletonBase<LocalizationManager>.Instance.GetString("winter");
		mission.missionDescription = "mission_smash_x";
		// The single replace string is the enemy count as text, the same constant used as the
		// score limit and as the end condition, so the description, the round and the win check
		// agree.
		mission.missionDescriptionReplaceStrings = new string[] { ChristmasEnemies.ToString() };
		mission.roundSettingsOverride = RoundSettings.SettingsWithAction(s =>
		{
			s.spawnInterval = 6.0f;
			s.scoreToEndGame = ChristmasEnemies;
		});
		mission.endConditions = new Mission.EndCondition[] {
			new Mission.EndCondition(true, Mission.EndConditionType.KothScore, ChristmasEnemies)
		};
		mission.rewards = new Mission.Reward[] { new Mission.Reward(Mission.RewardType.Coins, 300, 0) };
		return mission;
	}

	public SuperstarMissionType GetMissionTypeWithSeed(int dayOffset)
	{
		// Spread the seeds: System.Random gives alike first draws for consecutive seeds.
		System.Random random = new System.Random(unchecked(dayOffset * 1103515245 + 12345));
		// Counts the enum members at run time (seven here), so adding a member widens the daily
		// cycle without a code change.
		int typeCount = Enum.GetValues(typeof(MissionTypes)).Length;
		SuperstarMissionTheme[] teams = Teams();
		SuperstarMissionTheme[] arenas = Arenas();
		int p1Team = random.Next(teams.Length);
		// Adding 1 plus a draw below length - 1 skips p1's slot, so the two sides differ: with 4
		// teams, p1 = 3 and a draw of 1 gives (3 + 1 + 1) % 4 = 1.
		int p2Team = (p1Team + 1 + random.Next(teams.Length - 1)) % teams.Length;

		SuperstarMissionType missionType = new SuperstarMissionType();
		// The double modulo keeps negative offsets in range: -1 gives ((-1 % 7) + 7) % 7 = 6,
		// which is COLLECT.
		missionType.missionType = (MissionTypes)(((dayOffset % typeCount) + typeCount) % typeCount);
		missionType.gameMode = GameMode.Koth;
		missionType.p1Themes = new[] { teams[p1Team] };
		missionType.p2Themes = new[] { teams[p2Team] };
		missionType.commonThemes = new[] { arenas[random.Next(arenas.Length)] };
		// Next's upper bound is exclusive, so this gives 3 to 7 enemies. The draws run in a fixed
		// order: p1, p2, arena, enemies, then any case-specific draw. Reordering them changes
		// every day's mission for the same seed.
		missionType.enemies = random.Next(3, 8);

		switch (missionType.missionType)
		{
			case MissionTypes.CLASSIC_DEFAULT:
				missionType.gameMode = GameMode.Classic;
				missionType.missionDescription = "mission_win_game";
				break;
			case MissionTypes.CLASSIC_FLAWLESS:
				missionType.gameMode = GameMode.Classic;
				missionType.missionDescription = "mission_win_flawless";
				break;
			case MissionTypes.KOTH_DEFAULT:
				missionType.missionDescription = "mission_smash_x";
				break;
			case MissionTypes.KOTH_HEADLESS:
				missionType.useInvisibleHelmetForP2 = true;
				missionType.missionDescription = "mission_smash_x";
				break;
			case MissionTypes.KOTH_KILL_ENEMIES_IN_TIME:
				missionType.epic = true;
				// Fifteen seconds per enemy: 5 enemies give 75 seconds.
				missionType.seconds = missionType.enemies * 15;
				missionType.missionDescription = "mission_smash_x_in_y_seconds";
				break;
			case MissionTypes.KOTH_SURVIVE:
				// Draws 2, 3 or 4, so the survival time is 30, 45 or 60 seconds.
				missionType.timeToSurvive = random.Next(2, 5) * 15;
				missionType.missionDescription = "mission_survive_x_seconds";
				break;
			case MissionTypes.COLLECT:
				// Overrides the earlier enemy draw with 1 or 2, and asks for 5 to 10 items.
				missionType.enemies = random.Next(1, 3);
				missionType.itemsToCollect = random.Next(5, 11);
				missionType.collectableLayout = "Collectables/Line";
				missionType.collectableObject = "Collectables/Coin";
				missionType.missionDescription = "mission_collect_items";
				break;
		}
		return missionType;
	}

	/// <summary>
	/// Builds new theme objects on every call, so one mission type's arrays are not shared with
	/// another's.
	/// </summary>
	private static SuperstarMissionTheme[] Teams()
	{
		return new SuperstarMissionTheme[] {
			new SuperstarMissionTheme { name = "team_originals", carPool = new ArrayList { 1, 2 }, helmetPool = new ArrayList { 1, 2 } },
			new SuperstarMissionTheme { name = "team_heavyweights", carPool = new ArrayList { 3, 4 }, helmetPool = new ArrayList { 3, 4 } },
			new SuperstarMissionTheme { name = "team_rookies", carPool = new ArrayList { 5 }, helmetPool = new ArrayList { 5 } },
			new SuperstarMissionTheme { name = "team_unicorns", carPool = new ArrayList { 1, 2, 3, 4, 5 }, helmetPool = new ArrayList { 25 },
				levelPool = new ArrayList { 95 }, forcedLevelPool = true, epic = true }
		};
	}

	private static SuperstarMissionTheme[] Arenas()
	{
		return new SuperstarMissionTheme[] {
			new SuperstarMissionTheme { name = "theme_desert", levelPool = new ArrayList { 51 } },
			new SuperstarMissionTheme { name = "theme_stadium", levelPool = new ArrayList { 95 } }
		};
	}
}
