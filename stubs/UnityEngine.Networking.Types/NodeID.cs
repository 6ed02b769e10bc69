// Stand-in for UnityEngine.Networking.Types.NodeID (UNet): relay node id, Invalid on a LAN.
namespace UnityEngine.Networking.Types {
    public enum NodeID : ushort {
        Invalid = 0
    }
}
