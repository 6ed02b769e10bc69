/*
 * Copies one object's z rotation from the server to the clients. On a server, each Update checks
 * the real-time clock and, at most once per syncInterval (0.1 s), sends the observable's z Euler
 * angle through a ClientRpc on channel 2. Clients without a server apply that angle as a pure z
 * rotation; the host skips it because its own object already has that rotation.
 */
using UnityEngine;
using UnityEngine.Networking;

[NetworkSettings(channel = 2)]
public class SyncConstant : NetworkBehaviour
{
    private float syncInterval = 0.1f;

    public GameObject observable;
    private float nextTransmitTime;
    private float networkRotation;

    void Update()
    {
        if (NetworkServer.active)
        {
            TransmitData();
        }
    }

    [Server]
    private void TransmitData()
    {
        // realtimeSinceStartup ignores Time.timeScale, so sending goes on while the game is slowed
        // or paused; nextTransmitTime starts at 0, so the first Update sends at once.
        float unscaledRealtimeSinceStartup = Time.realtimeSinceStartup;
        if (unscaledRealtimeSinceStartup > nextTransmitTime)
        {
            nextTransmitTime = unscaledRealtimeSinceStartup + syncInterval;
            CallRpcTransmitData(observable.transform.eulerAngles.z);
            Debug.Log("Sending rotation:" + observable.transform.eulerAngles.z + " at:" + unscaledRealtimeSinceStartup);
        }
    }

    public void CallRpcTransmitData(float rotation)
    {
        NetworkWriter writer = new NetworkWriter();
        writer.Write(rotation);
        SendRPCInternal(writer, 2, "RpcTransmitData");
    }

    [ClientRpc]
    private void RpcTransmitData(float rotation)
    {
        if (!NetworkServer.active && observable != null)
        {
            observable.transform.rotation = Quaternion.Euler(0, 0, rotation);
            Debug.Log("receiving rotation:" + observable.transform.rotation.z + " at:" + Time.realtimeSinceStartup);
        }
    }
}
