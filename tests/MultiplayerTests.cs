using System;
using System.Linq;
using Unity;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class MultiplayerTests : GameTest
{
    static MultiplayerInfoScreen SearchScreen()
    {
        MultiplayerInfoScreen screen = new GameObject("Search").AddComponent<MultiplayerInfoScreen>();
        screen.searchingPanel = new GameObject("Searching");
        screen.versionMismatchPanel = new GameObject("Mismatch");
        screen.versionMismatchPanel.SetActive(false);
        return screen;
    }

    static NetworkConnector Connector(string name, MultiplayerInfoScreen screen)
    {
        NetworkConnector connector = new GameObject(name).AddComponent<NetworkConnector>();
        NetworkTransport.OnDevice(connector.gameObject, () => connector.FindGame(screen.gameObject));
        return connector;
    }

    [Fact]
    public void TwoConnectorsPairAsHostAndClient()
    {
        Start();
        Gm.multiplayerSettings.hostID = -1;
        Connector("A", SearchScreen());
        Connector("B", SearchScreen());
        EngineLoop.RunFrames(6);

        Assert.Contains("Started host", Log);
        Assert.Contains("Started client", Log);
        Assert.True(NetworkServer.active && NetworkClient.active);
        Assert.Equal(0, Gm.multiplayerSettings.hostID);
    }

    [Theory]
    [InlineData("2.0.0", true)]
    [InlineData("1.15.0", true)]
    [InlineData("1.14.1", true)]
    [InlineData("1.13.9", false)]
    [InlineData("0.99.0", false)]
    public void APeerOfAnotherVersionShowsTheMismatchScreenOnlyIfNewer(string version, bool mismatch)
    {
        Start();
        MultiplayerInfoScreen screen = SearchScreen();
        NetworkConnector connector = Connector("A", screen);
        NetworkTransport.OnDevice(new GameObject("Peer"), () =>
        {
            NetworkTransport.Init();
            ConnectionConfig config = new ConnectionConfig();
            config.AddChannel(QosType.Reliable);
            int host = NetworkTransport.AddHost(new HostTopology(config, 1), 0);
            char[] json = ("{\"senderID\":5,\"version\":\"" + version + "\"}").ToCharArray();
            byte[] data = new byte[json.Length * 2];
            Buffer.BlockCopy(json, 0, data, 0, data.Length);
            byte error;
            NetworkTransport.StartBroadcastDiscovery(host, 47777, 0, 1, 1, data, data.Length, 1000, out error);
        });
        EngineLoop.RunFrames(6);

        Assert.Equal(mismatch, screen.versionMismatchPanel.activeSelf);
        Assert.Equal(!mismatch, screen.searchingPanel.activeSelf);
        Assert.Equal(!mismatch, connector.networkTransportStarted);
        Assert.Contains(Log, m => m.StartsWith("listener got broadcast: it was someone elses"));
        Assert.DoesNotContain(Log, m => m.StartsWith("Connected"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void MatchMessagesReachTheServerAndBackLeavesTheMatch(bool host)
    {
        Start();
        GameObject prefab = new GameObject("Player");
        prefab.AddComponent<Multiplayer>();
        Resources.Register("Net/Player", prefab);
        NetworkManager.singleton.playerPrefab = prefab;
        if (host)
        {
            NetworkManager.singleton.StartHost();
        }
        else
        {
            NetworkManager.singleton.StartClient();
        }
        Gm.matchSettings.gameMode = Utils.GameMode.Multiplayer;
        Gm.multiplayerSettings.multiplayerMode = GameManager.MultiplayerMode.Football;
        LoadScene("Game");
        Multiplayer player = Gm.multiplayerSettings.player;
        Assert.True(player.isLocalPlayer);
        Assert.Equal(host, MyNetworkManager.HostPlayer == player);
        player.readyToPlay = true;
        GameUI ui = Find<GameUI>("GameCanvas");
        ui.OnTutorialButtonClick();
        EngineLoop.Frame();
        Assert.False(player.readyToPlay);
        Assert.DoesNotContain(Log, l => l.Contains(" called on "));

        ui.panelGameOverMenu.SetActive(true);
        player.CallCmdSetReadyToPlay(true);
        Assert.Equal(host, player.readyToPlay);
        Assert.Equal(host ? "Your opponent wants a rematch!" : "", Find<UnityEngine.UI.Text>("GameCanvas/PanelGameOverMenu/InfoText").text);

        player.readyToPlay = true;
        player.CallCmdOpponentLeft(true);
        Assert.Equal(!host, player.readyToPlay);
        Assert.Equal(host ? MultiplayerErrors.OpponentLeft : MultiplayerErrors.None, MyNetworkManager.disconnectionInfo.error);
        Assert.False(MyNetworkManager.disconnectionInfo.disconnectedMyself);

        player.readyToPlay = true;
        Click("GameCanvas/PanelGameOverMenu/Buttons/Back");
        Assert.True(MyNetworkManager.disconnectionInfo.disconnectedMyself);
        Assert.Equal(!host, player.readyToPlay);
        Assert.True(NetworkClient.active);
        Wait(0.6f);
        Assert.False(NetworkServer.active || NetworkClient.active);
        Assert.True(player == null && MyNetworkManager.HostPlayer == null);
    }

    static SyncTransform Sync(int count)
    {
        SyncTransform sync = new GameObject("Sync").AddComponent<SyncTransform>();
        for (int i = 0; i < count; i++)
        {
            sync.transforms.AddInternal(new SyncTransform.TransformInfo { position = new Vector2(i, -i * 2.5f), rotation = 90f * i });
        }
        return sync;
    }

    [Fact]
    public void GeneratedArraysAndTheSyncListRoundTripEmptyOneAndMany()
    {
        int[][] ints = { null, new int[0], new[] { 7 }, new[] { 0, 240, 241, 2287, 2288, 67823, 67824, 16777215, 16777216, -1, int.MinValue } };
        float[][] floats = { null, new float[0], new[] { 1.5f }, new[] { 0f, -2.25f, float.MaxValue, float.Epsilon } };
        Action<NetworkWriter, int[]>[] intWriters =
        {
            GeneratedNetworkCode._WriteArrayInt32_None, GeneratedNetworkCode._WriteArrayInt32_None_1,
            GeneratedNetworkCode._WriteArrayInt32_None_2, GeneratedNetworkCode._WriteArrayInt32_None_3,
        };
        Action<NetworkWriter, float[]>[] floatWriters =
        {
            GeneratedNetworkCode._WriteArraySingle_None, GeneratedNetworkCode._WriteArraySingle_None_1,
            GeneratedNetworkCode._WriteArraySingle_None_2, GeneratedNetworkCode._WriteArraySingle_None_3,
            GeneratedNetworkCode._WriteArraySingle_None_4, GeneratedNetworkCode._WriteArraySingle_None_5,
            GeneratedNetworkCode._WriteArraySingle_None_6, GeneratedNetworkCode._WriteArraySingle_None_7,
            GeneratedNetworkCode._WriteArraySingle_None_8, GeneratedNetworkCode._WriteArraySingle_None_9,
            GeneratedNetworkCode._WriteArraySingle_None_10,
        };
        int[] counts = { 0, 1, 3 };
        NetworkWriter writer = new NetworkWriter();
        foreach (var write in intWriters)
        {
            Array.ForEach(ints, v => write(writer, v));
        }
        foreach (var write in floatWriters)
        {
            Array.ForEach(floats, v => write(writer, v));
        }
        Array.ForEach(counts, n => Sync(n).OnSerialize(writer, true));

        NetworkReader reader = new NetworkReader(writer);
        foreach (int[] value in intWriters.SelectMany(w => ints))
        {
            Assert.Equal(value ?? new int[0], GeneratedNetworkCode._ReadArrayInt32_None(reader));
        }
        foreach (float[] value in floatWriters.SelectMany(w => floats))
        {
            Assert.Equal(value ?? new float[0], GeneratedNetworkCode._ReadArraySingle_None(reader));
        }
        SyncTransform copy = Sync(2);
        foreach (int count in counts)
        {
            copy.OnDeserialize(reader, true);
            SyncTransform sent = Sync(count);
            Assert.Equal(count, copy.transforms.Count);
            for (int i = 0; i < count; i++)
            {
                Assert.Equal(sent.transforms.GetItem(i).position, copy.transforms.GetItem(i).position);
                Assert.Equal(sent.transforms.GetItem(i).rotation, copy.transforms.GetItem(i).rotation);
            }
        }
        Assert.Throws<IndexOutOfRangeException>(() => reader.ReadByte());
    }
}
