/*
 * Carries why a multiplayer connection ended and from whose side.
 */
using Unity;
using UnityEngine;
using UnityEngine.Networking;


public struct DisconnectionInfo {
    public MultiplayerErrors error;
    public bool wasHost;
    public bool disconnectedMyself;
}
