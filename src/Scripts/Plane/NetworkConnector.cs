/*
 * Finds a peer on the local network for a multiplayer match and then hands the pair to
 * NetworkManager as host and client. FindGame starts the low-level transport, opens one host that
 * broadcasts and one that listens on broadcastPort, then runs PollNetwork as a coroutine that
 * handles one event per frame. Each peer picks a random myNumber. When two peers with equal bundle
 * versions hear each other, the one with the larger number connects and waits for the other to
 * connect back, which decides who hosts. Once paired, the discovery hosts are removed, the
 * transport is restarted over two frames, and StartGame starts the NetworkManager side.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Types;

public class NetworkConnector : MonoBehaviour
{
	/// <summary>
	/// Size in bytes of msgInBuffer and the receive limit given to NetworkTransport; at two bytes
	/// per char this holds at most 512 characters of JSON.
	/// </summary>
	private const int networkMsgSize = 1024;
	/// <summary>
	/// Transport host ids, where -1 means not added. serverHostId broadcasts and makes the outgoing
	/// Connect calls, and clientHostId listens on broadcastPort.
	/// </summary>
	private int serverHostId = -1;
	private int clientHostId = -1;
	[SerializeField] public int broadcastPort = 47777;
	/// <summary>
	/// FindGame overwrites this with the multiplayer mode, so only peers in the same mode receive
	/// each other's broadcasts.
	/// </summary>
	[SerializeField] public int broadcastKey = 0;
	[SerializeField] public int broadcastVersion = 1;
	[SerializeField] public int broadcastSubVersion = 1;
	public bool networkTransportStarted;
	private NetworkMessage broadcastData;
	private byte[] msgOutBuffer;
	private byte[] msgInBuffer;
	private IEnumerator pollCoroutine;
	/// <summary>
	/// Random id of this peer, sent in every broadcast. It lets a peer ignore its own broadcasts
	/// and, compared with a peer's id, decides which side starts the connection.
	/// </summary>
	public static uint myNumber = 0;
	private GameObject searchScreen;

	/// <summary>
	/// Payload of the discovery broadcast. JsonUtility serializes it, so only its public fields are
	/// sent.
	/// </summary>
	[Serializable]
	private class NetworkMessage
	{
		public uint senderID;
		public string version;

		public string ToJson()
		{
			return JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// State for one PollNetwork run. A connectionTimer of 0 means no deadline is set yet.
	/// </summary>
	private class Matchmaking
	{
		public enum Status
		{
			Matchmaking,
			JoinRequestSent,
			HostRequestSent,
			ConnectedAsHost,
			ConnectedAsClient,
		}

		public Status status;
		public string connectionAddress;
		public float connectionTimer;
		public float giveUpTime = 5f;

		public Matchmaking()
		{
			status = Status.Matchmaking;
			connectionAddress = string.Empty;
		}
	}

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Order matters here: broadcastData must exist before StartAsServer serializes it, and
	/// msgInBuffer must exist before the coroutine reads into it.
	/// </summary>
	public void FindGame(GameObject searchScreen)
	{
		this.searchScreen = searchScreen;
		pollCoroutine = PollNetwork();

		if (!NetworkTransport.IsStarted)
		{
			NetworkTransport.Init();
			networkTransportStarted = true;
			Debug.Log("inited");
		}

		broadcastKey = (int)GameManager.Instance.multiplayerSettings.multiplayerMode;
		myNumber = (uint)UnityEngine.Random.Range(0, Mathf.Pow(2, 32) - 1);
		broadcastData = new NetworkMessage { senderID = myNumber, version = CurrentBundleVersion.version };
		StartAsServer();
		msgInBuffer = new byte[networkMsgSize];
		StartAsClient();
		StartCoroutine(pollCoroutine);
	}

	#region NETWORKING

	public static bool gameFound = false;

	public bool StartAsServer()
	{
		// GetBytes copies the JSON as raw UTF-16 bytes, which GetString decodes on the receiving
		// side.
		msgOutBuffer = GetBytes(broadcastData.ToJson());
		ConnectionConfig cc = new ConnectionConfig();
		cc.AddChannel(QosType.Reliable);
		var topology = new HostTopology(cc, 1);
		// Port 0 lets the transport pick a free port. This host allows one connection and makes
		// the outgoing Connect calls.
		serverHostId = NetworkTransport.AddHost(topology, 0);
		if (serverHostId == -1)
		{
			Debug.LogError("NetworkDiscovery StartAsServer - addHost failed");
			return false;
		}

		byte err;
		// Sends msgOutBuffer every 1000 ms. A failure is only logged, and the method still returns
		// true.
		if (!NetworkTransport.StartBroadcastDiscovery(serverHostId, broadcastPort, broadcastKey, broadcastVersion, broadcastSubVersion,
			 msgOutBuffer, msgOutBuffer.Length, 1000, out err))
		{
			Debug.LogError("NetworkDiscovery StartBroadcast failed err: " + err);
		}

		Debug.Log("StartAsServer Discovery broadcasting");
		return true;
	}

	/// <summary>
	/// Each char becomes two bytes, so "ab" gives 4 bytes.
	/// </summary>
	private static byte[] GetBytes(string str)
	{
		byte[] bytes = new byte[str.Length * sizeof(char)];
		System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
		return bytes;
	}

	public bool StartAsClient()
	{
		ConnectionConfig cc = new ConnectionConfig();
		cc.AddChannel(QosType.Reliable);
		var topology = new HostTopology(cc, 1); // max one connection

		// Binds broadcastPort so this host receives the broadcasts. Connect calls also target that
		// port, so incoming connections arrive here.
		clientHostId = NetworkTransport.AddHost(topology, broadcastPort);
		if (clientHostId == -1)
		{
			Debug.LogError("NetworkDiscovery StartAsClient - addHost failed");
			return false;
		}

		byte error;
		// Only broadcasts with the same key, version and subversion are delivered.
		NetworkTransport.SetBroadcastCredentials(clientHostId, broadcastKey, broadcastVersion, broadcastSubVersion, out error);

		Debug.Log("StartAsClient Discovery listening");
		return true;
	}

	/// <summary>
	/// Polls one transport event per frame until a pair forms. It leaves by break to the teardown
	/// at the end, by yield break on a version mismatch, or is halted by StopMatchmaking(true).
	/// </summary>
	private IEnumerator PollNetwork()
	{
		var matchmaking = new Matchmaking();
		gameFound = false;

		while (!gameFound)
		{
			yield return null;

			int outHost;
			int connectionId;
			int channelId;
			int receivedSize;
			byte error;
			NetworkEventType networkEvent = NetworkTransport.Receive(out outHost, out connectionId, out channelId, msgInBuffer, networkMsgSize, out receivedSize, out error);

			if (networkEvent == NetworkEventType.BroadcastEvent)
			{
				// Broadcasts are ignored while a connection attempt is pending.
				if (matchmaking.status == Matchmaking.Status.Matchmaking)
				{
					NetworkTransport.GetBroadcastConnectionMessage(clientHostId, msgInBuffer, networkMsgSize, out receivedSize, out error);
					string senderAddr;
					int senderPort;
					NetworkTransport.GetBroadcastConnectionInfo(clientHostId, out senderAddr, out senderPort, out error);

					// receivedSize counts bytes, and GetString turns it into size/2 chars.
					string json = GetString(msgInBuffer, receivedSize);
					NetworkMessage message = null;
					// Malformed JSON lands in the catch block, and that broadcast is skipped.
					try
					{
						message = JsonUtility.FromJson<NetworkMessage>(json);
						if (message.senderID == myNumber) Debug.Log("listener got broadcast: it was my own. Data: " + json);
						else
						{
							Debug.Log("listener got broadcast: it was someone elses. Data: " + json);
							int versionComparison = GameManager.Instance.CompareVersion(CurrentBundleVersion.version, message.version);
							// A negative result tears down matchmaking, shuts down the transport
							// and shows the mismatch screen. A positive result falls through and
							// the search goes on.
							if (versionComparison < 0)
							{
								if (searchScreen != null) searchScreen.GetComponent<MultiplayerInfoScreen>().ShowVersionMismatchScreen();
								StopMatchmaking(false);
								NetworkTransport.Shutdown();
								networkTransportStarted = false;
								yield break;
							}
							else if (versionComparison == 0)
							{
								// Only the strictly larger id connects, so two peers that hear
								// each other don't both start a connection. Equal ids mean neither
								// side connects.
								if (myNumber > message.senderID)
								{
									connectionId = NetworkTransport.Connect(serverHostId, senderAddr, broadcastPort, 0, out error);
									if (error == (byte)NetworkError.Ok)
									{
										matchmaking.status = Matchmaking.Status.HostRequestSent;
										Debug.Log("Connected. ConnectionId: " + connectionId + " --- Address " + senderAddr);
										matchmaking.connectionAddress = senderAddr;
									}
									else
									{
										Debug.Log("Error connecting. ConnectionId: " + connectionId + " Error: " + error);
										matchmaking.status = Matchmaking.Status.Matchmaking;
									}
								}
							}
						}
					}
					catch
					{
						Debug.Log("Got weird data: " + json);
						message = null;
					}
				}
			}

			// Both sides see this event. A waiting initiator accepts it only from the address it
			// connected to, while a peer still matchmaking treats it as an invitation and connects
			// back.
			if (networkEvent == NetworkEventType.ConnectEvent)
			{
				Debug.Log("Someone connected to me");
				string senderAddr;
				int port;
				NetworkID network;
				NodeID dstNode;
				NetworkTransport.GetConnectionInfo(outHost, connectionId, out senderAddr, out port, out network, out dstNode, out error);

				if (matchmaking.status == Matchmaking.Status.HostRequestSent)
				{
					if (senderAddr.Equals(matchmaking.connectionAddress))
					{
						Debug.Log("Client answered. hes ip is " + senderAddr);
						matchmaking.status = Matchmaking.Status.ConnectedAsHost;
						// break leaves the while loop and skips the timeout check below.
						break;
					}
					else
					{
						Debug.Log("Someone else tried to connect from " + senderAddr + " -- Waiting connection from " + matchmaking.connectionAddress);
					}
				}
				else if (matchmaking.status == Matchmaking.Status.Matchmaking)
				{
					Debug.Log("Host is suggesting a game. respond.");
					connectionId = NetworkTransport.Connect(serverHostId, senderAddr, broadcastPort, 0, out error);
					if (error == (byte)NetworkError.Ok)
					{
						Debug.Log("Connected. ConnectionId: " + connectionId + " --- Address " + senderAddr);
						matchmaking.connectionAddress = senderAddr;
						matchmaking.status = Matchmaking.Status.ConnectedAsClient;
						break;
					}
					else
					{
						Debug.Log("Error connecting. ConnectionId: " + connectionId + " Error: " + error);
					}
				}
			}

			// Only HostRequestSent can reach this point, since both connected states break out
			// earlier. The first pass sets a deadline giveUpTime seconds ahead: at Time.time 12.0
			// the attempt resets after 17.0.
			if (matchmaking.status != Matchmaking.Status.Matchmaking)
			{
				if (matchmaking.connectionTimer == 0)
				{
					matchmaking.connectionTimer = Time.time + matchmaking.giveUpTime;
				}

				if (Time.time > matchmaking.connectionTimer)
				{
					Debug.Log("Too long. Did not listen");
					matchmaking.connectionAddress = string.Empty;
					matchmaking.connectionTimer = 0;
					matchmaking.status = Matchmaking.Status.Matchmaking;
				}
			}
		}

		// Removes the discovery hosts, then shuts down and restarts the transport one frame apart
		// before NetworkManager starts on it.
		StopMatchmaking(false);
		NetworkTransport.Shutdown();
		networkTransportStarted = false;

		yield return null;

		NetworkTransport.Init();
		networkTransportStarted = true;

		yield return null;

		StartGame(matchmaking);
	}

	/// <summary>
	/// Turns the final status into a NetworkManager start. hostID gets the connection id, or 0 when
	/// the client has no connection, and any other status throws.
	/// </summary>
	private void StartGame(Matchmaking matchmaking)
	{
		if (matchmaking.status == Matchmaking.Status.ConnectedAsClient)
		{
			NetworkManager.singleton.networkAddress = matchmaking.connectionAddress;
			NetworkClient client = NetworkManager.singleton.StartClient();
			if (client.connection != null)
			{
				GameManager.Instance.multiplayerSettings.hostID = client.connection.connectionId;
			}
			else
			{
				GameManager.Instance.multiplayerSettings.hostID = 0;
				Debug.Log("client.connection was NULL, setting connection ID to 0");
			}
			Debug.Log("Started client");
		}
		else if (matchmaking.status == Matchmaking.Status.ConnectedAsHost)
		{
			GameManager.Instance.multiplayerSettings.hostID = NetworkManager.singleton.StartHost().connection.connectionId;
			Debug.Log("Started host");
		}
		else
		{
			throw new Exception("Matchmaking status error");
		}
	}

	/// <summary>
	/// Passing force also halts the polling coroutine, while PollNetwork itself passes false. Host
	/// ids reset to -1, so a repeated call skips hosts that are already removed.
	/// </summary>
	public void StopMatchmaking(bool force)
	{
		if (force && pollCoroutine != null)
			StopCoroutine(pollCoroutine);
		if (clientHostId != -1)
			NetworkTransport.RemoveHost(clientHostId);
		if (serverHostId != -1)
			NetworkTransport.RemoveHost(serverHostId);
		if (NetworkTransport.IsBroadcastDiscoveryRunning()) NetworkTransport.StopBroadcastDiscovery();
		clientHostId = -1;
		serverHostId = -1;
		gameFound = false;
		Debug.Log("Stopped Wifi matchmaking");
	}

	/// <summary>
	/// Reverses GetBytes: size bytes become size/2 chars.
	/// </summary>
	private static string GetString(byte[] bytes, int size)
	{
		char[] chars = new char[size / sizeof(char)];
		System.Buffer.BlockCopy(bytes, 0, chars, 0, size);
		return new System.String(chars);
	}

	#endregion
}
