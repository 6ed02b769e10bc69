// Stand-in for UnityEngine.Networking.QosType (UNet LLAPI): channel quality of service.
namespace UnityEngine.Networking {
    public enum QosType {
        Reliable = 3
    }
}
