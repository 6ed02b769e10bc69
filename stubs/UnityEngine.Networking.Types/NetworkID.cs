// Stand-in for UnityEngine.Networking.Types.NetworkID (UNet): relay network id, Invalid on a LAN.
namespace UnityEngine.Networking.Types {
    public enum NetworkID : ulong {
        Invalid = ulong.MaxValue
    }
}
