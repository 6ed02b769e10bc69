// Stand-in for UnityEngine.Networking.NetworkManagerHUD (UNet HLAPI): the debug HUD's switch (no GUI drawn).
namespace UnityEngine.Networking {
    public class NetworkManagerHUD : MonoBehaviour {
        public bool showGUI = true;
    }
}
