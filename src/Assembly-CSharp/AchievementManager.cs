/*
 * Reports achievement progress through Unity's Social API. Each AchievementType maps to one or two
 * goals, each an id with a target count, and SetAchievementValue turns a running count into a
 * percentage for every goal of that type. Initialize signs the local user in and only logs the
 * outcome.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementManager
{
	public enum AchievementType
	{
		UnlockCharacters,
		WinSoccerGames,
		PlayMultiplayerMatches,
		UseUpgradePoints,
		CompleteMissions
	}

	/// <summary>
	/// Every member of AchievementType has an entry, so the lookup in SetAchievementValue finds
	/// each of them.
	/// </summary>
	private static readonly Dictionary<AchievementType, KeyValuePair<string, int>[]> Goals = new Dictionary<AchievementType, KeyValuePair<string, int>[]>
	{
		{ AchievementType.WinSoccerGames, new[] { Goal(GPGSIds.achievement_soccer_hobbyist, 10), Goal(GPGSIds.achievement_soccer_professional, 100) } },
		{ AchievementType.UseUpgradePoints, new[] { Goal(GPGSIds.achievement_beginner_upgrader, 10), Goal(GPGSIds.achievement_master_upgrader, 100) } },
		{ AchievementType.CompleteMissions, new[] { Goal(GPGSIds.achievement_beginner_completionist, 5), Goal(GPGSIds.achievement_master_completionist, 50) } },
		{ AchievementType.UnlockCharacters, new[] { Goal(GPGSIds.achievement_catch_them_all, 4) } },
		{ AchievementType.PlayMultiplayerMatches, new[] { Goal(GPGSIds.achievement_friendship_is_magic, 10) } }
	};

	private static KeyValuePair<string, int> Goal(string id, int value)
	{
		return new KeyValuePair<string, int>(id, value);
	}

	public void Initialize()
	{
		Social.localUser.Authenticate(success =>
		{
			Debug.Log(success ? "Achievements: signed in" : "Achievements: sign-in failed");
		});
	}

	public void SetAchievementValue(AchievementType type, int value)
	{
		foreach (KeyValuePair<string, int> goal in Goals[type])
		{
			string id = goal.Key;
			// The progress is capped at 100: a count of 25 wins gives 100% of the 10-win goal and
			// 25% of the 100-win goal.
			double progress = Math.Min(100.0, 100.0 * value / goal.Value);
			Social.ReportProgress(id, progress, success =>
			{
				// id and progress are declared inside the loop, so each callback logs its own
				// goal.
				Debug.Log("Achievement " + id + " progress " + progress + "%: " + (success ? "reported" : "not reported (not signed in)"));
			});
		}
	}
}
