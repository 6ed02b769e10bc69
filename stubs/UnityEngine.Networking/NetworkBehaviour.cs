// Stand-in for UnityEngine.Networking.NetworkBehaviour (UNet HLAPI): networked script base; a command runs on the
// server's copy of the object, a client RPC on every phone's copy, OnSerialize state goes from the server to the
// clients when a dirty bit is set and when the object is spawned (NetworkManager carries them).
namespace UnityEngine.Networking {
    public class NetworkBehaviour : MonoBehaviour {
        public bool isServer { get { return NetworkServer.active; } }

        public bool isLocalPlayer { get; internal set; }

        public uint syncVarDirtyBits { get; private set; }

        public void SetDirtyBit(uint dirtyBit) { syncVarDirtyBits |= dirtyBit; }

        public void ClearAllDirtyBits() { syncVarDirtyBits = 0; }

        /// <summary>
        /// channelId is ignored and everything goes on channel 0; UNet sends on the given channel.
        /// </summary>
        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName) {
            NetworkManager.singleton.SendCommand(this, cmdName, writer);
        }

        protected void SendRPCInternal(NetworkWriter writer, int channelId, string rpcName) {
            NetworkManager.singleton.SendRpc(this, rpcName, writer);
        }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) { return false; }

        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }
    }
}
