// Stand-in for UnityEngine.Networking.NetworkManager (UNet HLAPI): starts this phone's host (server and local client)
// or client over NetworkTransport, loads the online scene, spawns a player object for every connection on every phone
// and carries commands, client RPCs and OnSerialize state (at spawn, then each frame that the script set a dirty bit)
// between the phones. A networked script is found on the other phone by its GameObject's name and its type.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking {
    /// <summary>
    /// Each message is a type byte and a GameObject name, followed for commands, RPCs and state by
    /// the script's type name, then by a method name and its arguments or by the OnSerialize bytes.
    /// The host accepts one client, since its topology allows one connection, and the host's own
    /// client keeps connection id 0, which StopClient does not disconnect. A client sends its ready
    /// message on the frame after it connects, and the host answers by announcing every existing
    /// player before spawning the client's own. Invoke decodes command and RPC arguments by
    /// reflection, reading a bool, a float or otherwise a packed integer for each parameter, unlike
    /// UNet, whose weaver writes the serialization code for each command and RPC. State goes out on
    /// every frame a dirty bit is set, with no send interval as in UNet.
    /// </summary>
    public class NetworkManager : MonoBehaviour {
        public static NetworkManager singleton;

        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public GameObject playerPrefab;
        public string onlineScene = "";

        const byte SpawnMessage = 1, ReadyMessage = 2, CommandMessage = 3, RpcMessage = 4, StateMessage = 5;

        readonly byte[] buffer = new byte[65536];
        readonly List<NetworkConnection> connections = new List<NetworkConnection>();
        readonly List<GameObject> players = new List<GameObject>();
        NetworkClient client;
        int hostId = -1;
        int nextPlayer = 1;
        bool sendReady;

        void Awake() {
            if (singleton != null) {
                Destroy(gameObject);
                return;
            }
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }

        public NetworkClient StartHost() {
            NetworkServer.active = true;
            Listen(networkPort);
            NetworkClient local = StartLocalClient(0);
            LoadOnlineScene();
            SpawnPlayer(null);
            return local;
        }

        public NetworkClient StartClient() {
            Listen(0);
            byte error;
            return StartLocalClient(NetworkTransport.Connect(hostId, networkAddress, networkPort, 0, out error));
        }

        void Listen(int port) {
            NetworkTransport.Init();
            ConnectionConfig config = new ConnectionConfig();
            config.AddChannel(QosType.Reliable);
            hostId = NetworkTransport.AddHost(new HostTopology(config, 1), port);
        }

        NetworkClient StartLocalClient(int connectionId) {
            client = new NetworkClient { connection = new NetworkConnection { connectionId = connectionId } };
            NetworkClient.active = true;
            OnStartClient(client);
            return client;
        }

        void LoadOnlineScene() {
            if (!string.IsNullOrEmpty(onlineScene)) {
                SceneManager.LoadScene(onlineScene);
            }
        }

        public void StopHost() {
            foreach (NetworkConnection connection in connections) {
                byte error;
                NetworkTransport.Disconnect(hostId, connection.connectionId, out error);
            }
            connections.Clear();
            NetworkServer.active = false;
            StopClient();
        }

        public void StopClient() {
            if (client != null && client.connection.connectionId != 0) {
                byte error;
                NetworkTransport.Disconnect(hostId, client.connection.connectionId, out error);
            }
            NetworkTransport.Shutdown();
            hostId = -1;
            NetworkClient.active = false;
            OnStopClient();
            foreach (GameObject player in players) {
                Destroy(player);
            }
            players.Clear();
        }

        public virtual void OnStartClient(NetworkClient client) { }

        public virtual void OnStopClient() { }

        public virtual void OnServerDisconnect(NetworkConnection conn) { }

        public virtual void OnClientDisconnect(NetworkConnection conn) { StopClient(); }

        void Update() {
            if (hostId < 0) {
                return;
            }
            if (sendReady) {
                sendReady = false;
                Send(client.connection.connectionId, Message(ReadyMessage, ""));
            }
            int host, connectionId, channel, size;
            byte error;
            NetworkEventType type;
            while ((type = NetworkTransport.Receive(out host, out connectionId, out channel, buffer, buffer.Length, out size, out error)) != NetworkEventType.Nothing) {
                NetworkConnection connection = connections.Find(c => c.connectionId == connectionId);
                if (type == NetworkEventType.ConnectEvent && NetworkServer.active) {
                    connections.Add(new NetworkConnection { connectionId = connectionId });
                } else if (type == NetworkEventType.ConnectEvent) {
                    LoadOnlineScene();
                    sendReady = true;
                } else if (type == NetworkEventType.DataEvent) {
                    byte[] data = new byte[size];
                    Array.Copy(buffer, data, size);
                    Handle(connection, new NetworkReader(data));
                } else if (type == NetworkEventType.DisconnectEvent && connection != null) {
                    connections.Remove(connection);
                    players.Remove(connection.player);
                    Destroy(connection.player);
                    OnServerDisconnect(connection);
                } else if (type == NetworkEventType.DisconnectEvent && !NetworkServer.active) {
                    OnClientDisconnect(client.connection);
                }
            }
            if (NetworkServer.active) {
                foreach (NetworkBehaviour behaviour in FindObjectsOfType<NetworkBehaviour>()) {
                    if (behaviour.syncVarDirtyBits == 0) {
                        continue;
                    }
                    NetworkWriter writer = Message(StateMessage, behaviour);
                    if (behaviour.OnSerialize(writer, false)) {
                        SendToReady(writer);
                        behaviour.ClearAllDirtyBits();
                    }
                }
            }
        }

        void Handle(NetworkConnection from, NetworkReader reader) {
            byte type = reader.ReadByte();
            string name = reader.ReadString();
            if (type == ReadyMessage && from != null) {
                from.isReady = true;
                foreach (GameObject player in players) {
                    Announce(from.connectionId, player, false);
                }
                from.player = SpawnPlayer(from);
                return;
            }
            if (type == SpawnMessage) {
                Spawn(name, reader.ReadBoolean());
                return;
            }
            NetworkBehaviour target = Find(name, reader.ReadString());
            if (target == null) {
                return;
            }
            if (type == StateMessage) {
                target.OnDeserialize(reader, false);
            } else if (type == RpcMessage || NetworkServer.active) {
                Invoke(target, reader.ReadString(), reader);
            }
        }

        GameObject SpawnPlayer(NetworkConnection owner) {
            GameObject player = Spawn("Player" + nextPlayer++, owner == null);
            foreach (NetworkConnection connection in connections) {
                if (connection.isReady) {
                    Announce(connection.connectionId, player, connection == owner);
                }
            }
            return player;
        }

        GameObject Spawn(string name, bool local) {
            GameObject player = Instantiate(playerPrefab);
            player.name = name;
            DontDestroyOnLoad(player);
            foreach (NetworkBehaviour behaviour in player.GetComponents<NetworkBehaviour>()) {
                behaviour.isLocalPlayer = local;
            }
            player.SetActive(true);
            players.Add(player);
            return player;
        }

        void Announce(int connectionId, GameObject player, bool local) {
            NetworkWriter writer = Message(SpawnMessage, player.name);
            writer.Write(local);
            Send(connectionId, writer);
            foreach (NetworkBehaviour behaviour in player.GetComponents<NetworkBehaviour>()) {
                writer = Message(StateMessage, behaviour);
                if (behaviour.OnSerialize(writer, true)) {
                    Send(connectionId, writer);
                }
            }
        }

        internal void SendCommand(NetworkBehaviour behaviour, string name, NetworkWriter arguments) {
            Send(client.connection.connectionId, Call(CommandMessage, behaviour, name, arguments));
        }

        internal void SendRpc(NetworkBehaviour behaviour, string name, NetworkWriter arguments) {
            SendToReady(Call(RpcMessage, behaviour, name, arguments));
            Invoke(behaviour, name, new NetworkReader(arguments.ToArray()));
        }

        static NetworkWriter Call(byte type, NetworkBehaviour behaviour, string name, NetworkWriter arguments) {
            NetworkWriter writer = Message(type, behaviour);
            writer.Write(name);
            byte[] bytes = arguments.ToArray();
            writer.Write(bytes, bytes.Length);
            return writer;
        }

        static NetworkWriter Message(byte type, string name) {
            NetworkWriter writer = new NetworkWriter();
            writer.Write(type);
            writer.Write(name);
            return writer;
        }

        static NetworkWriter Message(byte type, NetworkBehaviour behaviour) {
            NetworkWriter writer = Message(type, behaviour.name);
            writer.Write(behaviour.GetType().Name);
            return writer;
        }

        void Send(int connectionId, NetworkWriter writer) {
            byte[] bytes = writer.ToArray();
            byte error;
            NetworkTransport.Send(hostId, connectionId, 0, bytes, bytes.Length, out error);
        }

        void SendToReady(NetworkWriter writer) {
            foreach (NetworkConnection connection in connections) {
                if (connection.isReady) {
                    Send(connection.connectionId, writer);
                }
            }
        }

        static NetworkBehaviour Find(string name, string type) {
            foreach (MonoBehaviour behaviour in EngineLoop.Behaviours()) {
                if (behaviour is NetworkBehaviour && !behaviour.destroyed && !behaviour.m_gameObject.isAsset && behaviour.name == name && behaviour.GetType().Name == type) {
                    return (NetworkBehaviour)behaviour;
                }
            }
            return null;
        }

        static void Invoke(NetworkBehaviour target, string method, NetworkReader reader) {
            MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            ParameterInfo[] parameters = info.GetParameters();
            object[] arguments = new object[parameters.Length];
            for (int i = 0; i < arguments.Length; i++) {
                Type type = parameters[i].ParameterType;
                arguments[i] = type == typeof(bool) ? reader.ReadBoolean() : type == typeof(float) ? (object)reader.ReadSingle() : (int)reader.ReadPackedUInt32();
            }
            info.Invoke(target, arguments);
        }
    }
}
