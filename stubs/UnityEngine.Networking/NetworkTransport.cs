// Stand-in for UnityEngine.Networking.NetworkTransport (UNet LLAPI): an in-process LAN of devices with hosts, broadcast discovery and connections.
using System;
using System.Collections.Generic;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking {
    public static class NetworkTransport {
        class Device {
            internal GameObject owner;
            internal string address;
            internal bool started;
            internal int nextHostId;
            internal readonly Dictionary<int, Host> hosts = new Dictionary<int, Host>();
            internal readonly List<Event> events = new List<Event>();
        }

        class Host {
            internal Device device;
            internal int id, port, maxConnections, nextConnectionId = 1;
            internal bool listening;
            internal int key, version, subversion;
            internal Broadcast broadcast, received;
            internal readonly Dictionary<int, Host> peers = new Dictionary<int, Host>();
        }

        class Broadcast {
            internal Host from;
            internal int port, key, version, subversion;
            internal byte[] data;
            internal float interval, next;
        }

        class Event {
            internal NetworkEventType type;
            internal Host host;
            internal int connectionId;
            internal Broadcast broadcast;
        }

        static readonly List<Device> devices = new List<Device> { new Device { address = "192.168.1.2" } };
        static int nextAddress = 3;
        static GameObject forced;

        internal static void Reset() {
            devices.RemoveRange(1, devices.Count - 1);
            Clear(devices[0]);
            forced = null;
            NetworkServer.active = false;
            NetworkClient.active = false;
        }

        // Host/test-facing (not Unity API): `device` becomes a LAN device of its own (own address, ports, hosts and
        // event queue). Transport calls made inside `call`, or by coroutines of scripts on `device`, go to that device;
        // all other calls go to the default device.
        public static void OnDevice(GameObject device, Action call) {
            if (DeviceOf(device) == null) {
                devices.Add(new Device { owner = device, address = "192.168.1." + nextAddress++ });
            }
            GameObject outer = forced;
            forced = device;
            try {
                call();
            } finally {
                forced = outer;
            }
        }

        static Device DeviceOf(GameObject owner) {
            devices.RemoveAll(d => !ReferenceEquals(d.owner, null) && d.owner == null);
            return devices.Find(d => ReferenceEquals(d.owner, owner));
        }

        static Device Current {
            get {
                GameObject owner = forced;
                if (owner == null && Coroutines.current != null) {
                    owner = Coroutines.current.gameObject;
                }
                return DeviceOf(owner) ?? devices[0];
            }
        }

        static Host Find(int hostId, out byte error) {
            Host h;
            error = (byte)(Current.hosts.TryGetValue(hostId, out h) ? NetworkError.Ok : NetworkError.WrongHost);
            return h;
        }

        public static bool IsStarted { get { return Current.started; } }

        public static void Init() { Current.started = true; }

        public static void Shutdown() { Clear(Current); }

        static void Clear(Device d) {
            d.hosts.Clear();
            d.events.Clear();
            d.nextHostId = 0;
            d.started = false;
        }

        public static int AddHost(HostTopology topology, int port) {
            Device d = Current;
            Func<int, bool> taken = p => { foreach (Host o in d.hosts.Values) { if (o.port == p) return true; } return false; };
            if (port == 0) {
                for (port = 50000; taken(port); port++) { }
            } else if (taken(port)) {
                return -1;
            }
            Host h = new Host { device = d, id = d.nextHostId++, port = port, maxConnections = topology.maxConnections };
            d.hosts[h.id] = h;
            return h.id;
        }

        public static bool RemoveHost(int hostId) {
            Device d = Current;
            Host h;
            if (!d.hosts.TryGetValue(hostId, out h)) {
                return false;
            }
            d.hosts.Remove(hostId);
            d.events.RemoveAll(e => e.host == h);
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
            byte[] data = new byte[size];
            Array.Copy(buffer, data, size);
            h.broadcast = new Broadcast { from = h, port = broadcastPort, key = key, version = version, subversion = subversion, data = data, interval = timeout / 1000f, next = Time.realtimeSinceStartup };
            return true;
        }

        public static void StopBroadcastDiscovery() {
            foreach (Host h in Current.hosts.Values) {
                h.broadcast = null;
            }
        }

        public static bool IsBroadcastDiscoveryRunning() {
            foreach (Host h in Current.hosts.Values) {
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

        static void SendDueBroadcasts() {
            float now = Time.realtimeSinceStartup;
            foreach (Device from in devices) {
                foreach (Host h in from.hosts.Values) {
                    Broadcast b = h.broadcast;
                    if (b == null || now < b.next) {
                        continue;
                    }
                    b.next = now + b.interval;
                    foreach (Device to in devices) {
                        foreach (Host l in to.hosts.Values) {
                            if (l.listening && l.port == b.port && l.key == b.key && l.version == b.version && l.subversion == b.subversion) {
                                to.events.Add(new Event { type = NetworkEventType.BroadcastEvent, host = l, broadcast = b });
                            }
                        }
                    }
                }
            }
        }

        public static NetworkEventType Receive(out int hostId, out int connectionId, out int channelId, byte[] buffer, int bufferSize, out int receivedSize, out byte error) {
            Device d = Current;
            SendDueBroadcasts();
            hostId = -1;
            connectionId = 0;
            channelId = 0;
            receivedSize = 0;
            error = (byte)NetworkError.Ok;
            if (d.events.Count == 0) {
                return NetworkEventType.Nothing;
            }
            Event e = d.events[0];
            d.events.RemoveAt(0);
            hostId = e.host.id;
            connectionId = e.connectionId;
            if (e.broadcast != null) {
                e.host.received = e.broadcast;
            }
            return e.type;
        }

        public static void GetBroadcastConnectionMessage(int hostId, byte[] buffer, int bufferSize, out int receivedSize, out byte error) {
            receivedSize = 0;
            Host h = Find(hostId, out error);
            if (h == null || h.received == null) {
                error = (byte)(h == null ? NetworkError.WrongHost : NetworkError.WrongOperation);
                return;
            }
            if (h.received.data.Length > bufferSize) {
                error = (byte)NetworkError.MessageToLong;
                return;
            }
            receivedSize = h.received.data.Length;
            Array.Copy(h.received.data, buffer, receivedSize);
        }

        public static void GetBroadcastConnectionInfo(int hostId, out string address, out int port, out byte error) {
            address = null;
            port = 0;
            Host h = Find(hostId, out error);
            if (h == null || h.received == null) {
                error = (byte)(h == null ? NetworkError.WrongHost : NetworkError.WrongOperation);
                return;
            }
            address = h.received.from.device.address;
            port = h.received.from.port;
        }

        public static int Connect(int hostId, string address, int port, int exceptionConnectionId, out byte error) {
            Host h = Find(hostId, out error);
            if (h == null) {
                return 0;
            }
            if (h.peers.Count >= h.maxConnections) {
                error = (byte)NetworkError.NoResources;
                return 0;
            }
            Device to = address == "localhost" || address == "127.0.0.1" ? h.device : devices.Find(d => d.address == address);
            Host target = null;
            if (to != null) {
                foreach (Host t in to.hosts.Values) {
                    if (t.port == port && t.peers.Count < t.maxConnections) {
                        target = t;
                    }
                }
            }
            int id = h.nextConnectionId++;
            if (target == null) {
                h.device.events.Add(new Event { type = NetworkEventType.DisconnectEvent, host = h, connectionId = id });
                return id;
            }
            int remoteId = target.nextConnectionId++;
            h.peers[id] = target;
            target.peers[remoteId] = h;
            h.device.events.Add(new Event { type = NetworkEventType.ConnectEvent, host = h, connectionId = id });
            to.events.Add(new Event { type = NetworkEventType.ConnectEvent, host = target, connectionId = remoteId });
            return id;
        }

        public static void GetConnectionInfo(int hostId, int connectionId, out string address, out int port, out NetworkID network, out NodeID dstNode, out byte error) {
            address = null;
            port = 0;
            network = NetworkID.Invalid;
            dstNode = NodeID.Invalid;
            Host h = Find(hostId, out error);
            Host peer = null;
            if (h != null && !h.peers.TryGetValue(connectionId, out peer)) {
                error = (byte)NetworkError.WrongConnection;
            }
            if (peer != null) {
                address = peer.device.address;
                port = peer.port;
            }
        }
    }
}
