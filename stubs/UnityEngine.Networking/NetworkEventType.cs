// Stand-in for UnityEngine.Networking.NetworkEventType (UNet LLAPI): what NetworkTransport.Receive returns.
namespace UnityEngine.Networking {
    public enum NetworkEventType {
        DataEvent = 0,
        ConnectEvent = 1,
        DisconnectEvent = 2,
        Nothing = 3,
        BroadcastEvent = 4
    }
}
