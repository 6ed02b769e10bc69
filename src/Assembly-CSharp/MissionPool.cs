/*
 * Serializable data for one pool of missions: its missions, unlock and completion counters, lock
 * state and price, and display assets. PoolWithAction creates a pool with the defaults, such as
 * locked set to true, and lets the given action fill in the rest.
 */
using System;
using System.Collections.Generic;
using Serializer;

[Serializable]
public class MissionPool
{
	public MissionPoolType id;
	public List<Mission> missions;
	public int missionsUnlocked;
	public int hardcoreMissionsUnlocked;
	public int missionsCompleted;
	public SerializableSet<int> finishedMissionIds;
	public string nameKey;
	public string cardName;
	public string musicFile;
	public string scrollViewItemPrefabName;
	public bool lockOpened;
	public bool locked = true;
	public int limitToOpen;
	public int unlockPrice;
	public int menuBackgroundLevelID;

	public static MissionPool PoolWithAction(Action<MissionPool> action)
	{
		MissionPool pool = new MissionPool();
		action.Invoke(pool);
		return pool;
	}
}
