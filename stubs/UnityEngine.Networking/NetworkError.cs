// Stand-in for UnityEngine.Networking.NetworkError (UNet LLAPI): error codes returned as bytes.
namespace UnityEngine.Networking {
    public enum NetworkError {
        Ok = 0,
        WrongHost = 1,
        WrongConnection = 2,
        NoResources = 4,
        MessageToLong = 7,
        WrongOperation = 8
    }
}
