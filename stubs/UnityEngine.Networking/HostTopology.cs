// Stand-in for UnityEngine.Networking.HostTopology (UNet LLAPI): a host's connection config and connection limit.
namespace UnityEngine.Networking {
    public class HostTopology {
        internal readonly int maxConnections;

        public HostTopology(ConnectionConfig defaultConfig, int maxDefaultConnections) {
            maxConnections = maxDefaultConnections;
        }
    }
}
