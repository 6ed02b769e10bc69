// Stand-in for UnityEngine.Networking.NetworkConnection (UNet HLAPI): a connection id (0 is the host's local connection).
namespace UnityEngine.Networking {
    public class NetworkConnection {
        public int connectionId = -1;
        internal bool isReady;
        internal GameObject player;
    }
}
