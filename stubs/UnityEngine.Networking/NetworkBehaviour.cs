// Stand-in for UnityEngine.Networking.NetworkBehaviour (UNet HLAPI): networked script base; in-process the server's and clients' copies are this one object.
namespace UnityEngine.Networking {
    public class NetworkBehaviour : MonoBehaviour {
        public bool isServer { get { return NetworkServer.active; } }

        public bool isLocalPlayer { get; internal set; }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) { return false; }

        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }
    }
}
