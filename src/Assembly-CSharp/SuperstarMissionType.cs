/*
 * Plain result of GetMissionTypeWithSeed; fields that the chosen type does not use keep their
 * defaults.
 */
using System.Collections.Generic;
using Utils;

public class SuperstarMissionType
{
	public SuperstarDataObjects.MissionTypes missionType;
	public GameMode gameMode;
	public bool useInvisibleHelmetForP2;
	public bool epic;
	public int enemies;
	/// <summary>
	/// Set only for KOTH_KILL_ENEMIES_IN_TIME and left at 0 otherwise.
	/// </summary>
	public int seconds;
	public int timeToSurvive;
	public int itemsToCollect;
	public IEnumerable<SuperstarMissionTheme> p1Themes;
	public IEnumerable<SuperstarMissionTheme> p2Themes;
	public IEnumerable<SuperstarMissionTheme> commonThemes;
	public string missionDescription;
	public string collectableLayout;
	public string collectableObject;
}
