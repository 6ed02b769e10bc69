/*
 * Networked player object that carries one phone's steering input, chosen car and ready flag
 * between host and client. Start registers the local instance with GameManager and the host's
 * instance as MyNetworkManager.HostPlayer, sends a client's car to the server, and marks the
 * player ready. The Call* methods pack their arguments with NetworkWriter and send a command
 * (client to server) or a client RPC (server to clients) by name. The private Cmd* and Rpc*
 * methods are what runs when these arrive. OnSerialize and OnDeserialize carry input and car from
 * the server to clients, but no side overwrites its own object.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityStandardAssets.CrossPlatformInput;

public class Multiplayer : NetworkBehaviour
{
	public float input;

	public bool readyToPlay;

	public int car;

	public static event Action OpponentReady;

	private void Start()
	{
		if (isLocalPlayer && GameManager.Instance.multiplayerSettings.player == null)
		{
			GameManager.Instance.multiplayerSettings.player = this;
		}
		// True on the host for its own object (both true) and on a client for the remote object
		// (both false). Either way it is the host's player.
		if (isLocalPlayer == isServer && MyNetworkManager.HostPlayer == null)
		{
			MyNetworkManager.HostPlayer = this;
		}
		if (isLocalPlayer)
		{
			car = GameManager.Instance.matchSettings.p1Car;
			// The host's car reaches clients through OnSerialize; a client's car goes to the
			// server by command.
			if (!isServer)
			{
				CallCmdSetCar(car);
			}
			SetReadyToPlay();
		}
	}

	public void SetReadyToPlay()
	{
		readyToPlay = true;
		if (isServer)
		{
			CallRpcSetReadyToPlay(true);
		}
		else
		{
			CallCmdSetReadyToPlay(true);
		}
	}

	private void Update()
	{
		string axis = GameUI.P1HorizontalVirtualAxisName;
		if (isLocalPlayer && axis != null && CrossPlatformInputManager.AxisExists(axis))
		{
			float value = CrossPlatformInputManager.GetAxis(axis);
			// A client sends changed input by command, while the host marks itself dirty so
			// OnSerialize sends the input. Either way the local copy is updated afterwards.
			if (value != input && !isServer)
			{
				CallCmdSetInput(value);
			}
			else if (value != input)
			{
				SetDirtyBit(1u);
			}
			input = value;
		}
	}

	public override bool OnSerialize(NetworkWriter writer, bool initialState)
	{
		writer.Write(input);
		writer.WritePackedUInt32((uint)car);
		return true;
	}

	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
		float value = reader.ReadSingle();
		int carId = (int)reader.ReadPackedUInt32();
		// Both values are read even when discarded, so the reader stays aligned. The local player
		// keeps its own input and car.
		if (!isLocalPlayer)
		{
			input = value;
			car = carId;
		}
	}

	public void CallCmdSetInput(float value)
	{
		NetworkWriter writer = new NetworkWriter();
		writer.Write(value);
		SendCommandInternal(writer, 0, "CmdSetInput");
	}

	public void CallCmdSetCar(int carId)
	{
		NetworkWriter writer = new NetworkWriter();
		writer.WritePackedUInt32((uint)carId);
		SendCommandInternal(writer, 0, "CmdSetCar");
	}

	public void CallRpcSetReadyToPlay(bool ready)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcSetReadyToPlay called on client.");
			return;
		}
		NetworkWriter writer = new NetworkWriter();
		writer.Write(ready);
		SendRPCInternal(writer, 0, "RpcSetReadyToPlay");
	}

	public void CallCmdSetReadyToPlay(bool ready)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdSetReadyToPlay called on server.");
			return;
		}
		// On the host the command body runs directly instead of being sent.
		if (isServer)
		{
			CmdSetReadyToPlay(ready);
			return;
		}
		NetworkWriter writer = new NetworkWriter();
		writer.Write(ready);
		SendCommandInternal(writer, 0, "CmdSetReadyToPlay");
	}

	public void CallRpcOpponentLeft(bool left)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcOpponentLeft called on client.");
			return;
		}
		NetworkWriter writer = new NetworkWriter();
		writer.Write(left);
		SendRPCInternal(writer, 0, "RpcOpponentLeft");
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
			return;
		}
		NetworkWriter writer = new NetworkWriter();
		writer.Write(left);
		SendCommandInternal(writer, 0, "CmdOpponentLeft");
	}

	public void CallRpcStartGame()
	{
		SendRPCInternal(new NetworkWriter(), 0, "RpcStartGame");
	}

	public void CallRpcPlayerScored(int player, int score)
	{
		NetworkWriter writer = new NetworkWriter();
		writer.WritePackedUInt32((uint)player);
		writer.WritePackedUInt32((uint)score);
		SendRPCInternal(writer, 0, "RpcPlayerScored");
	}

	[Command]
	private void CmdSetInput(float value)
	{
		input = value;
	}

	[Command]
	private void CmdSetCar(int carId)
	{
		car = carId;
	}

	[ClientRpc]
	private void RpcSetReadyToPlay(bool ready)
	{
		readyToPlay = ready;
		// The host is excluded because its OpponentReady fires in CmdSetReadyToPlay when the
		// client's command arrives.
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
		// The host skips the opponent-left record here; it records it only through
		// CmdOpponentLeft.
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

	[ClientRpc]
	private void RpcStartGame()
	{
		if (!isServer)
		{
			FindObjectOfType<GameUI>().OnTutorialButtonClick();
		}
	}

	[ClientRpc]
	private void RpcPlayerScored(int player, int score)
	{
		if (!isServer)
		{
			// Passes the host's player numbering unchanged to ClassicScene.HostPlayerScored.
			FindObjectOfType<ClassicScene>().HostPlayerScored(player, score);
		}
	}

	private void OpponentLeft(bool left)
	{
		// With left false, only the ready flag is cleared and no disconnection error is recorded.
		if (left)
		{
			MyNetworkManager.disconnectionInfo.error = MultiplayerErrors.OpponentLeft;
			MyNetworkManager.disconnectionInfo.disconnectedMyself = false;
		}
	}
}
