// Plain stand-in: PlayFab (a sign-in and backend service) cannot be had here, so Initialize only logs.
using UnityEngine;

public class PlayfabManager
{
	public void Initialize()
	{
		Debug.Log("PlayFab: service not connected in this build");
	}
}
