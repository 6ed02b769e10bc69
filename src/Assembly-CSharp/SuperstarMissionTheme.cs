/*
 * Data holder for one theme that a mission side or arena can take: a localization name, untyped
 * ArrayList pools of ids, and flags.
 */
using System.Collections;

public class SuperstarMissionTheme
{
	public string name;
	public ArrayList carPool;
	public ArrayList helmetPool;
	public ArrayList levelPool;
	public bool epic;
	public bool forcedLevelPool;
}
