// Stand-in for UnityEngine.Networking.NetworkClient (UNet HLAPI): a client and its connection to the server; active while one runs.
namespace UnityEngine.Networking {
    public class NetworkClient {
        public static bool active { get; internal set; }

        public NetworkConnection connection { get; internal set; }
    }
}
