using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityStandardAssets.CrossPlatformInput;

public class Multiplayer : NetworkBehaviour
{
	public float input;

	public bool readyToPlay;

	public static event Action OpponentReady;

	private void Start()
	{
		if (isLocalPlayer && GameManager.Instance.multiplayerSettings.player == null)
		{
			GameManager.Instance.multiplayerSettings.player = this;
		}
		if (isLocalPlayer == isServer && MyNetworkManager.HostPlayer == null)
		{
			MyNetworkManager.HostPlayer = this;
		}
	}

	private void Update()
	{
		string axis = GameUI.P1HorizontalVirtualAxisName;
		if (isLocalPlayer && axis != null && CrossPlatformInputManager.AxisExists(axis))
		{
			input = CrossPlatformInputManager.GetAxis(axis);
		}
	}

	public void CallRpcSetReadyToPlay(bool ready)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcSetReadyToPlay called on client.");
			return;
		}
		RpcSetReadyToPlay(ready);
	}

	public void CallCmdSetReadyToPlay(bool ready)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdSetReadyToPlay called on server.");
			return;
		}
		if (isServer)
		{
			CmdSetReadyToPlay(ready);
		}
	}

	public void CallRpcOpponentLeft(bool left)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcOpponentLeft called on client.");
			return;
		}
		RpcOpponentLeft(left);
	}

	public void CallCmdOpponentLeft(bool left)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdOpponentLeft called on server.");
			return;
		}
		if (isServer)
		{
			CmdOpponentLeft(left);
		}
	}

	[ClientRpc]
	private void RpcSetReadyToPlay(bool ready)
	{
		readyToPlay = ready;
		if (ready && !isServer && OpponentReady != null)
		{
			OpponentReady();
		}
	}

	[Command]
	private void CmdSetReadyToPlay(bool ready)
	{
		readyToPlay = ready;
		if (ready && OpponentReady != null)
		{
			OpponentReady();
		}
	}

	[ClientRpc]
	private void RpcOpponentLeft(bool left)
	{
		readyToPlay = false;
		if (!isServer)
		{
			OpponentLeft(left);
		}
	}

	[Command]
	private void CmdOpponentLeft(bool left)
	{
		readyToPlay = false;
		OpponentLeft(left);
	}

	private void OpponentLeft(bool left)
	{
		if (left)
		{
			MyNetworkManager.disconnectionInfo.error = MultiplayerErrors.OpponentLeft;
			MyNetworkManager.disconnectionInfo.disconnectedMyself = false;
		}
	}
}
