using UnityEngine;

public class PlayfabManager
{
	public void Initialize()
	{
		Debug.Log("PlayFab: service not connected in this build");
	}
}
