// Plain stand-in: AppsFlyer (an install-attribution service) cannot be had here, so Initialize only logs.
using UnityEngine;

public class AppsflyerManager
{
	public void Initialize()
	{
		Debug.Log("AppsFlyer: service not connected in this build");
	}
}
