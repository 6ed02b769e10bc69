// Stand-in for UnityEngine.Networking.NetworkLobbyManager (UNet HLAPI): NetworkManager with a lobby GUI switch (no GUI drawn).
namespace UnityEngine.Networking {
    public class NetworkLobbyManager : NetworkManager {
        public bool showLobbyGUI = true;
    }
}
