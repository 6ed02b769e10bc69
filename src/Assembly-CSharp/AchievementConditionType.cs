/// <summary>
/// The kinds of progress that an achievement condition can require before it unlocks an item.
/// </summary>
public enum AchievementConditionType
{
	FlawlessVictories,
	GamesPlayed1PScore,
	GamesPlayed2PScore,
	MissionsCompleted
}
