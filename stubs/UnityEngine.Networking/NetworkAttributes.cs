// Stand-in for UNet's script attributes (UnityEngine.Networking): NetworkSettings, Server, Command, ClientRpc (markers; no weaver).
using System;

namespace UnityEngine.Networking {
    [AttributeUsage(AttributeTargets.Class)]
    public class NetworkSettingsAttribute : Attribute {
        public int channel;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ServerAttribute : Attribute {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute {
    }
}
