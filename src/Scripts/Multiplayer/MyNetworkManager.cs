using UnityEngine.Networking;

public class MyNetworkManager : NetworkLobbyManager
{
	public static Multiplayer HostPlayer;

	public static DisconnectionInfo disconnectionInfo;

	public override void OnStartClient(NetworkClient client)
	{
		disconnectionInfo = new DisconnectionInfo { wasHost = NetworkServer.active };
	}

	public override void OnStopClient()
	{
		HostPlayer = null;
	}
}
