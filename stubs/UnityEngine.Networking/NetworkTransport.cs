// Stand-in for UnityEngine.Networking.NetworkTransport (UNet LLAPI): hosts are UDP sockets on this phone's address,
// a broadcast goes to every address of that address's /24 (every phone on this machine), connections are made with
// retried requests, and events are handed out as their datagrams arrive. As UNet's own thread does, a timer keeps
// connections alive while the game does not poll; a connection that stays silent (the other phone quit) disconnects.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking {
    public static class NetworkTransport {
        // Host/test-facing (not Unity API): this phone's address on this machine (the host's --address).
        public static string address = "127.0.0.1";

        const byte BroadcastDatagram = 1, ConnectRequest = 2, ConnectAccept = 3, DataDatagram = 4, DisconnectDatagram = 5, Heartbeat = 6;
        /// <summary>
        /// These values are fixed here, whereas in UNet the connect retries, their interval and the
        /// disconnect timeout come from the ConnectionConfig given in the HostTopology.
        /// </summary>
        const int ConnectAttempts = 10, HeartbeatInterval = 500;
        const float ConnectInterval = 0.5f, DisconnectTimeout = 2f;

        class Connection {
            internal IPEndPoint remote;
            internal int remoteId, attempts;
            internal bool connected;
            internal float nextAttempt, heard;
        }

        class Host {
            internal Socket socket;
            internal int maxConnections, nextConnectionId = 1;
            internal bool listening;
            internal int key, version, subversion;
            internal byte[] broadcast;
            internal int broadcastPort;
            internal float interval, next;
            internal byte[] received;
            internal IPEndPoint receivedFrom;
            internal readonly Dictionary<int, Connection> connections = new Dictionary<int, Connection>();
        }

        class Event {
            internal NetworkEventType type;
            internal int hostId, connectionId;
            internal byte[] data;
            internal IPEndPoint from;
        }

        static readonly Dictionary<int, Host> hosts = new Dictionary<int, Host>();
        static readonly List<Event> events = new List<Event>();
        static int nextHostId;
        static Timer heartbeats;
        static Action[] beats = new Action[0];

        public static bool IsStarted { get; private set; }

        public static void Init() {
            IsStarted = true;
            heartbeats = heartbeats ?? new Timer(_ => Array.ForEach(beats, beat => beat()), null, 0, HeartbeatInterval);
        }

        public static void Shutdown() {
            if (heartbeats != null) {
                heartbeats.Dispose();
                heartbeats = null;
            }
            beats = new Action[0];
            foreach (Host h in hosts.Values) {
                h.socket.Close();
            }
            hosts.Clear();
            events.Clear();
            nextHostId = 0;
            IsStarted = false;
        }

        internal static void Reset() {
            Shutdown();
            NetworkServer.active = false;
            NetworkClient.active = false;
        }

        static Host Find(int hostId, out byte error) {
            Host h;
            error = (byte)(hosts.TryGetValue(hostId, out h) ? NetworkError.Ok : NetworkError.WrongHost);
            return h;
        }

        static IPAddress Resolve(string name) { return IPAddress.Parse(name == "localhost" ? address : name); }

        public static int AddHost(HostTopology topology, int port) {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            try {
                socket.Bind(new IPEndPoint(Resolve(address), port));
            } catch (SocketException) {
                socket.Close();
                return -1;
            }
            hosts[nextHostId] = new Host { socket = socket, maxConnections = topology.maxConnections };
            return nextHostId++;
        }

        public static bool RemoveHost(int hostId) {
            Host h;
            if (!hosts.TryGetValue(hostId, out h)) {
                return false;
            }
            h.socket.Close();
            hosts.Remove(hostId);
            events.RemoveAll(e => e.hostId == hostId);
            return true;
        }

        public static bool StartBroadcastDiscovery(int hostId, int broadcastPort, int key, int version, int subversion, byte[] buffer, int size, int timeout, out byte error) {
            Host h = Find(hostId, out error);
            if (h == null) {
                return false;
            }
            if (h.broadcast != null) {
                error = (byte)NetworkError.WrongOperation;
                return false;
            }
            h.broadcast = Message(BroadcastDatagram, BitConverter.GetBytes(key), BitConverter.GetBytes(version), BitConverter.GetBytes(subversion), Slice(buffer, 0, size));
            h.broadcastPort = broadcastPort;
            h.interval = timeout / 1000f;
            h.next = Time.realtimeSinceStartup;
            return true;
        }

        public static void StopBroadcastDiscovery() {
            foreach (Host h in hosts.Values) {
                h.broadcast = null;
            }
        }

        public static bool IsBroadcastDiscoveryRunning() {
            foreach (Host h in hosts.Values) {
                if (h.broadcast != null) {
                    return true;
                }
            }
            return false;
        }

        public static void SetBroadcastCredentials(int hostId, int key, int version, int subversion, out byte error) {
            Host h = Find(hostId, out error);
            if (h != null) {
                h.listening = true;
                h.key = key;
                h.version = version;
                h.subversion = subversion;
            }
        }

        public static int Connect(int hostId, string address, int port, int exceptionConnectionId, out byte error) {
            Host h = Find(hostId, out error);
            if (h == null) {
                return 0;
            }
            if (h.connections.Count >= h.maxConnections) {
                error = (byte)NetworkError.NoResources;
                return 0;
            }
            int id = h.nextConnectionId++;
            h.connections[id] = new Connection { remote = new IPEndPoint(Resolve(address), port), nextAttempt = Time.realtimeSinceStartup };
            return id;
        }

        /// <summary>
        /// channelId is ignored, so the data goes out as one plain datagram with no resending or
        /// ordering. UNet instead delivers by the channel's quality of service, such as reliable
        /// delivery.
        /// </summary>
        public static bool Send(int hostId, int connectionId, int channelId, byte[] buffer, int size, out byte error) {
            Host h = Find(hostId, out error);
            Connection c = null;
            if (h != null && (!h.connections.TryGetValue(connectionId, out c) || !c.connected)) {
                error = (byte)NetworkError.WrongConnection;
            }
            if (error != (byte)NetworkError.Ok) {
                return false;
            }
            SendTo(h, c.remote, Message(DataDatagram, BitConverter.GetBytes(c.remoteId), Slice(buffer, 0, size)));
            return true;
        }

        public static bool Disconnect(int hostId, int connectionId, out byte error) {
            Host h = Find(hostId, out error);
            Connection c;
            if (h == null || !h.connections.TryGetValue(connectionId, out c)) {
                error = (byte)NetworkError.WrongConnection;
                return false;
            }
            if (c.connected) {
                SendTo(h, c.remote, Message(DisconnectDatagram, BitConverter.GetBytes(c.remoteId)));
            }
            h.connections.Remove(connectionId);
            return true;
        }

        /// <summary>
        /// Datagrams are read, connect requests resent, timeouts checked and broadcasts sent only
        /// inside this call. UNet does that work on its own thread, and its Receive only takes the
        /// next queued event.
        /// </summary>
        public static NetworkEventType Receive(out int hostId, out int connectionId, out int channelId, byte[] buffer, int bufferSize, out int receivedSize, out byte error) {
            List<Action> alive = new List<Action>();
            foreach (KeyValuePair<int, Host> h in new List<KeyValuePair<int, Host>>(hosts)) {
                Poll(h.Key, h.Value);
                foreach (Connection c in h.Value.connections.Values) {
                    if (c.connected) {
                        Host host = h.Value;
                        IPEndPoint to = c.remote;
                        byte[] beat = Message(Heartbeat, BitConverter.GetBytes(c.remoteId));
                        alive.Add(() => SendTo(host, to, beat));
                    }
                }
            }
            beats = alive.ToArray();
            hostId = -1;
            connectionId = 0;
            // This is always 0 here, whereas UNet reports the channel the message arrived on.
            channelId = 0;
            receivedSize = 0;
            error = (byte)NetworkError.Ok;
            if (events.Count == 0) {
                return NetworkEventType.Nothing;
            }
            Event e = events[0];
            events.RemoveAt(0);
            hostId = e.hostId;
            connectionId = e.connectionId;
            if (e.from != null) {
                hosts[hostId].received = e.data;
                hosts[hostId].receivedFrom = e.from;
            } else if (e.data != null) {
                if (e.data.Length > bufferSize) {
                    error = (byte)NetworkError.MessageToLong;
                } else {
                    receivedSize = e.data.Length;
                    Array.Copy(e.data, buffer, receivedSize);
                }
            }
            return e.type;
        }

        static void Poll(int hostId, Host h) {
            byte[] datagram = new byte[65536];
            while (h.socket.Available > 0) {
                EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                int size;
                try {
                    size = h.socket.ReceiveFrom(datagram, ref from);
                } catch (SocketException) {
                    continue;
                }
                if (size >= 1) {
                    Handle(hostId, h, (IPEndPoint)from, datagram[0], Slice(datagram, 1, size - 1));
                }
            }

            float now = Time.realtimeSinceStartup;
            foreach (KeyValuePair<int, Connection> c in new List<KeyValuePair<int, Connection>>(h.connections)) {
                if (c.Value.connected && now - c.Value.heard > DisconnectTimeout) {
                    h.connections.Remove(c.Key);
                    Add(NetworkEventType.DisconnectEvent, hostId, c.Key, null);
                }
                if (c.Value.connected || now < c.Value.nextAttempt) {
                    continue;
                }
                if (c.Value.attempts++ == ConnectAttempts) {
                    h.connections.Remove(c.Key);
                    Add(NetworkEventType.DisconnectEvent, hostId, c.Key, null);
                    continue;
                }
                c.Value.nextAttempt = now + ConnectInterval;
                SendTo(h, c.Value.remote, Message(ConnectRequest, BitConverter.GetBytes(c.Key)));
            }

            if (h.broadcast != null && now >= h.next) {
                h.next = now + h.interval;
                byte[] own = Resolve(address).GetAddressBytes();
                for (int last = 1; last < 255; last++) {
                    own[3] = (byte)last;
                    SendTo(h, new IPEndPoint(new IPAddress(own), h.broadcastPort), h.broadcast);
                }
            }
        }

        static void Handle(int hostId, Host h, IPEndPoint from, byte type, byte[] body) {
            int id = body.Length >= 4 ? BitConverter.ToInt32(body, 0) : 0;
            Connection c;
            switch (type) {
                case BroadcastDatagram:
                    if (h.listening && body.Length >= 12 && id == h.key && BitConverter.ToInt32(body, 4) == h.version && BitConverter.ToInt32(body, 8) == h.subversion) {
                        events.Add(new Event { type = NetworkEventType.BroadcastEvent, hostId = hostId, data = Slice(body, 12, body.Length - 12), from = from });
                    }
                    break;
                case ConnectRequest:
                    int local = 0;
                    foreach (KeyValuePair<int, Connection> existing in h.connections) {
                        if (existing.Value.remote.Equals(from) && existing.Value.remoteId == id) {
                            local = existing.Key;
                        }
                    }
                    if (local == 0) {
                        if (h.connections.Count >= h.maxConnections) {
                            break;
                        }
                        local = h.nextConnectionId++;
                        h.connections[local] = new Connection { remote = from, remoteId = id, connected = true, heard = Time.realtimeSinceStartup };
                        Add(NetworkEventType.ConnectEvent, hostId, local, null);
                    }
                    SendTo(h, from, Message(ConnectAccept, BitConverter.GetBytes(id), BitConverter.GetBytes(local)));
                    break;
                case ConnectAccept:
                    if (h.connections.TryGetValue(id, out c) && !c.connected) {
                        c.connected = true;
                        c.heard = Time.realtimeSinceStartup;
                        c.remoteId = BitConverter.ToInt32(body, 4);
                        Add(NetworkEventType.ConnectEvent, hostId, id, null);
                    }
                    break;
                case DataDatagram:
                case Heartbeat:
                    if (h.connections.TryGetValue(id, out c) && c.connected) {
                        c.heard = Time.realtimeSinceStartup;
                        if (type == DataDatagram) {
                            Add(NetworkEventType.DataEvent, hostId, id, Slice(body, 4, body.Length - 4));
                        }
                    }
                    break;
                case DisconnectDatagram:
                    if (h.connections.Remove(id)) {
                        Add(NetworkEventType.DisconnectEvent, hostId, id, null);
                    }
                    break;
            }
        }

        static void Add(NetworkEventType type, int hostId, int connectionId, byte[] data) {
            events.Add(new Event { type = type, hostId = hostId, connectionId = connectionId, data = data });
        }

        static void SendTo(Host h, IPEndPoint to, byte[] datagram) {
            try {
                h.socket.SendTo(datagram, to);
            } catch (Exception e) when (e is SocketException || e is ObjectDisposedException) {
            }
        }

        static byte[] Message(byte type, params byte[][] parts) {
            List<byte> bytes = new List<byte> { type };
            foreach (byte[] part in parts) {
                bytes.AddRange(part);
            }
            return bytes.ToArray();
        }

        static byte[] Slice(byte[] buffer, int start, int size) {
            byte[] slice = new byte[size];
            Array.Copy(buffer, start, slice, 0, size);
            return slice;
        }

        public static void GetBroadcastConnectionMessage(int hostId, byte[] buffer, int bufferSize, out int receivedSize, out byte error) {
            receivedSize = 0;
            Host h = Find(hostId, out error);
            if (h == null || h.received == null) {
                error = (byte)(h == null ? NetworkError.WrongHost : NetworkError.WrongOperation);
                return;
            }
            if (h.received.Length > bufferSize) {
                error = (byte)NetworkError.MessageToLong;
                return;
            }
            receivedSize = h.received.Length;
            Array.Copy(h.received, buffer, receivedSize);
        }

        public static void GetBroadcastConnectionInfo(int hostId, out string address, out int port, out byte error) {
            address = null;
            port = 0;
            Host h = Find(hostId, out error);
            if (h == null || h.received == null) {
                error = (byte)(h == null ? NetworkError.WrongHost : NetworkError.WrongOperation);
                return;
            }
            address = h.receivedFrom.Address.ToString();
            port = h.receivedFrom.Port;
        }

        public static void GetConnectionInfo(int hostId, int connectionId, out string address, out int port, out NetworkID network, out NodeID dstNode, out byte error) {
            address = null;
            port = 0;
            network = NetworkID.Invalid;
            dstNode = NodeID.Invalid;
            Host h = Find(hostId, out error);
            Connection c = null;
            if (h != null && !h.connections.TryGetValue(connectionId, out c)) {
                error = (byte)NetworkError.WrongConnection;
            }
            if (c != null) {
                address = c.remote.Address.ToString();
                port = c.remote.Port;
            }
        }
    }
}
