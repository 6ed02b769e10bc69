// Stand-in for UnityEngine.Networking.ConnectionConfig (UNet LLAPI): a connection's channel list.
using System.Collections.Generic;

namespace UnityEngine.Networking {
    public class ConnectionConfig {
        readonly List<QosType> channels = new List<QosType>();

        public byte AddChannel(QosType value) {
            channels.Add(value);
            return (byte)(channels.Count - 1);
        }
    }
}
