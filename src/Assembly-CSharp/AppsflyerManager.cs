using UnityEngine;

public class AppsflyerManager
{
	public void Initialize()
	{
		Debug.Log("AppsFlyer: service not connected in this build");
	}
}
