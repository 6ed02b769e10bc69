// Stand-in for UnityEngine.Networking.NetworkServer (UNet HLAPI): whether this process runs the server (NetworkManager.StartHost..StopHost).
namespace UnityEngine.Networking {
    public static class NetworkServer {
        public static bool active { get; internal set; }
    }
}
