/*
 * A lobby manager that ends the match on any disconnect, whether server side or client side. It
 * stops the host or client, and unless disconnectionInfo.disconnectedMyself is set, it records
 * OpponentLeft and calls Back on the current scene. OnStartClient creates disconnectionInfo
 * afresh, noting whether this side is also the server.
 */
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

	public override void OnServerDisconnect(NetworkConnection conn)
	{
		LeaveMatch();
	}

	public override void OnClientDisconnect(NetworkConnection conn)
	{
		LeaveMatch();
	}

	private void LeaveMatch()
	{
		if (NetworkServer.active)
		{
			StopHost();
		}
		else
		{
			StopClient();
		}
		BaseScene scene = FindObjectOfType<BaseScene>();
		if (!disconnectionInfo.disconnectedMyself && scene != null)
		{
			disconnectionInfo.error = MultiplayerErrors.OpponentLeft;
			scene.Back();
		}
	}
}
