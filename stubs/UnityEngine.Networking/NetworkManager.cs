// Stand-in for UnityEngine.Networking.NetworkManager (UNet HLAPI): singleton that starts/stops this process's host or client and spawns the local player.
using System.Collections.Generic;

namespace UnityEngine.Networking {
    public class NetworkManager : MonoBehaviour {
        public static NetworkManager singleton;

        public string networkAddress = "localhost";
        public GameObject playerPrefab;

        readonly List<GameObject> localPlayers = new List<GameObject>();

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
            return StartLocalClient(0);
        }

        public NetworkClient StartClient() { return StartLocalClient(1); }

        NetworkClient StartLocalClient(int connectionId) {
            NetworkClient client = new NetworkClient { connection = new NetworkConnection { connectionId = connectionId } };
            NetworkClient.active = true;
            OnStartClient(client);
            if (playerPrefab != null) {
                GameObject player = Instantiate(playerPrefab);
                DontDestroyOnLoad(player);
                foreach (NetworkBehaviour b in player.GetComponents<NetworkBehaviour>()) {
                    b.isLocalPlayer = true;
                }
                localPlayers.Add(player);
            }
            return client;
        }

        public void StopHost() {
            NetworkServer.active = false;
            StopClient();
        }

        public void StopClient() {
            NetworkClient.active = false;
            OnStopClient();
            foreach (GameObject player in localPlayers) {
                Destroy(player);
            }
            localPlayers.Clear();
        }

        public virtual void OnStartClient(NetworkClient client) { }

        public virtual void OnStopClient() { }
    }
}
