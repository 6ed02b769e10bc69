/*
 * Plays network football between the game in this process and separate host program processes
 * acting as phones. Each phone is driven by text commands on its standard input, and its printed
 * output is collected for checks. The phone enters a command with "click " in front; the
 * in-process game clicks the same paths after Substring(6) removes that prefix. The game in this
 * process plays one side, with a chosen random seed deciding whether it hosts. The last test fakes
 * a peer's discovery broadcast to check the version-mismatch screen.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class MultiplayerTests : GameTest
{
    const string Testing = "Canvas/MenuHandler/MainMenu/TestingMenu(Clone)/";
    const string Over = "GameCanvas/PanelGameOverMenu/";
    /// <summary>
    /// The clicks that open multiplayer, choose football and start searching, in that order.
    /// </summary>
    static readonly string[] Search =
    {
        "click Canvas/MenuHandler/MainMenu/AnimatedFromBottom/MultiplayerButton",
        "click Canvas/MenuHandler/CarSelectionMenu/MultiplayerModes/FootballButton",
        "click Canvas/MenuHandler/CarSelectionMenu/PlayButton",
    };

    // A phone of its own: the host program in another process at an address of this machine, past onboarding.
    sealed class Phone : IDisposable
    {
        readonly string _data = Path.Combine(Path.GetTempPath(), "drive-phone-" + Guid.NewGuid().ToString("N"));
        readonly List<string> _output = new List<string>();
        readonly Process _process;

        public Phone(string address)
        {
            // Starts the host program under mono in development mode, with its own data folder and
            // network address. Its input and output are redirected so commands can be sent and
            // replies read.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "host.exe") + "\" --development --data " + _data + " --address " + address);
            start.UseShellExecute = false;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            _process = Process.Start(start);
            // Output lines arrive on another thread, so every read and write of _output takes the
            // lock.
            _process.OutputDataReceived += (sender, e) => { lock (_output) _output.Add(e.Data); };
            _process.BeginOutputReadLine();
            // Two onboarding increases plus a reload bring the phone's menu to phase 2, as
            // StartAtPhase(2) does in this process.
            Send("click " + Testing + "IncreaseOnBoarding", "click " + Testing + "IncreaseOnBoarding", "click " + Testing + "ReloadScene", "wait 0.1");
        }

        public void Send(params string[] commands)
        {
            foreach (string command in commands)
            {
                _process.StandardInput.WriteLine(command);
            }
        }

        // Runs the commands, then returns what the phone printed meanwhile, once it has run them all.
        public string Run(Action idle, params string[] commands)
        {
            int from;
            // Only lines printed after this index belong to this call.
            lock (_output) from = _output.Count;
            Send(commands);
            // "done" is not a command, so the phone's "unknown command: done" line marks the end
            // of this batch of commands.
            Send("done");
            // Polling gives up after 60 s. Between polls, idle either sleeps or runs a frame of
            // the game in this process so it keeps playing while waiting.
            DateTime end = DateTime.Now.AddSeconds(60);
            while (true)
            {
                lock (_output)
                {
                    int done = _output.FindIndex(from, line => line == "unknown command: done");
                    if (done >= 0)
                    {
                        // The lines are joined with "\n", so checks can look for an object at the
                        // start of a line, as "\nCarP2/Helmet" does.
                        return string.Join("\n", _output.GetRange(from, done - from));
                    }
                }
                Assert.True(DateTime.Now < end, "the phone did not answer");
                idle();
            }
        }

        public void Dispose()
        {
            if (!_process.HasExited)
            {
                // The phone is asked to quit, given 10 s, and killed only if it has not exited by
                // then.
                Send("quit");
            }
            if (!_process.WaitForExit(10000))
            {
                _process.Kill();
            }
            Directory.Delete(_data, true);
        }
    }

    // The larger matchmaking number hosts; the in-process phone draws its number from this seed.
    static void Seed(Func<double, bool> fits)
    {
        // Tries seeds 0, 1, 2 and so on until a System.Random built from the seed gives a first
        // NextDouble value that passes fits. The engine's random generator is then seeded with
        // that seed.
        int seed = 0;
        while (!fits(new System.Random(seed).NextDouble()))
        {
            seed++;
        }
        UnityEngine.Random.InitState(seed);
    }

    static void Sleep()
    {
        // Idle action for tests where no in-process match needs to run between polls.
        System.Threading.Thread.Sleep(50);
    }

    [Fact]
    public void TwoPhonesFindEachOtherFromTheMultiplayerButtonAndBothEnterTheMatch()
    {
        using (Phone a = new Phone("127.0.9.2"), b = new Phone("127.0.9.3"))
        {
            a.Send(Search);
            b.Send(Search);
            a.Send("wait 8");
            b.Send("wait 8");
            // After eight seconds both phones have paired. The one whose screen lists the blue
            // multiplayer controls is taken as the host, and the other must show the red controls.
            string[] shown = { a.Run(Sleep, "show"), b.Run(Sleep, "show") };
            int host = shown[0].Contains("PanelMultiplayerControlsBlue") ? 0 : 1;

            Assert.Contains("GameCanvas/PanelMultiplayerControlsBlue/Left [button]", shown[host]);
            Assert.Contains("GameCanvas/PanelMultiplayerControlsRed/Left [button]", shown[1 - host]);
            foreach (string screen in shown)
            {
                Assert.Contains("\nCarP2/Helmet", screen);
                // Both phones must be in the match, showing a CarP2 helmet and no multiplayer info
                // screen.
                Assert.DoesNotContain("MultiplayerInfoScreen", screen);
            }
        }
    }

    [Fact]
    public void InputsGoalsTheRematchAndLeavingCrossBetweenTheTwoPhones()
    {
        NetworkTransport.address = "127.0.9.1";
        StartAtPhase(2);
        // A one-goal match here, and the phone also raises its override once, so each match ends
        // on its first goal.
        Gm.overrideMatchLength = 1;
        Action frame = () => EngineLoop.Frame();
        using (Phone client = new Phone("127.0.9.2"))
        {
            client.Send("click " + Testing + "IncreaseOverride", "click " + Testing + "OpenAll", Search[0], "click Canvas/MenuHandler/CarSelectionMenu/P1Car/NextButton");
            client.Send(Search[1], Search[2]);
            foreach (string command in Search)
            {
                Click(command.Substring(6));
            }
            // A first draw above 0.9999 makes this process the host; the phone reports that it
            // started as client.
            Seed(number => number > 0.9999);
            string paired = client.Run(frame, "wait 8");
            Assert.Contains("Started client", paired);
            Assert.Contains("Started host", Log);
            // Both games show P1 with car 5 and P2 with the car 2 the phone chose with Next.
            Assert.Equal(new[] { 5, 2 }, new[] { Find<CarBehavior>("CarP1").id, Find<CarBehavior>("CarP2").id });

            // A left press on the phone's red controls must reach this host as CarP2's back tyre
            // turning at -20.
            Assert.Contains("receiving rotation:", client.Run(frame, "click GameCanvas/PanelMultiplayerControlsRed/Left", "wait 1"));
            Assert.Equal(-20f, Find<Rigidbody2D>("CarP2/TyreBack").angularVelocity);

            Physics2D.DeliverTriggerEnter(Find("Level/ScoreCounter/NewGoalRed/Goal/Goal1"), ScoreCounter.getBall());
            string scored = client.Run(frame, "wait 1.5", "show", "click GameCanvas/Drones/RewardNormalDrone/Claim");
            // A blue goal scored on the host shows on the client as Star1 and a blue win.
            Assert.Contains("PanelFootballModeUI/P1GrayStars/Star1\n", scored);
            Assert.Contains("WinText \"Blue wins!\"", scored);

            Click("GameCanvas/Drones/RewardNormalDrone/Claim");
            Click(Over + "Buttons/Retry");
            // The host's Retry appears on the client as a rematch request. The client's Retry
            // restarts both games, with no game-over menu and a new ball.
            Assert.Contains("InfoText \"Your opponent wants a rematch!\"", client.Run(frame, "wait 0.5", "show"));
            string rematch = client.Run(frame, "click " + Over + "Buttons/Retry", "wait 1", "show");
            Assert.DoesNotContain("PanelGameOverMenu", rematch);
            Assert.Contains("Level/ScoreCounter/Football(Clone)", rematch);
            Assert.False(Active("GameCanvas/PanelGameOverMenu") || Find<BaseScene>("SceneManager").roundOver);

            Physics2D.DeliverTriggerEnter(Find("Level/ScoreCounter/NewGoalBlue/Goal/Goal2"), ScoreCounter.getBall());
            Wait(0.1f);
            Assert.Equal("Red wins!", TextAt("GameCanvas/PanelFootballModeUI/WinText"));
            // The count of 1 comes from the first match, which this side won as blue; red's win
            // adds nothing.
            Assert.Equal(1, Data.statistics.footballMatchesWon);
            Assert.Contains("WinText \"Red wins!\"", client.Run(frame, "wait 1.5", "show", "click GameCanvas/Drones/RewardNormalDrone/Claim", "click " + Over + "Buttons/Back", "wait 1"));
            Wait(0.5f);
            // Once the client goes Back, this game shows that the opponent left, and neither
            // server nor client stays active.
            Assert.Equal("Your opponent left the game.", TextAt("Canvas/MenuHandler/InfoPopup/Description"));
            Assert.False(NetworkServer.active || NetworkClient.active);
        }
    }

    [Fact]
    public void APhoneThatQuitsMidMatchSendsTheOtherBackToTheMenu()
    {
        NetworkTransport.address = "127.0.9.1";
        StartAtPhase(2);
        Action frame = () => EngineLoop.Frame();
        using (Phone host = new Phone("127.0.9.2"))
        {
            host.Send("click " + Testing + "OpenAll", Search[0], "click Canvas/MenuHandler/CarSelectionMenu/P1Car/NextButton", Search[1], Search[2]);
            foreach (string command in Search)
            {
                Click(command.Substring(6));
            }
            // A first draw below 0.0001 makes the phone the host, so this process joins as client
            // and its P1 is the phone's car 2.
            Seed(number => number < 0.0001);
            Assert.Contains("Started host", host.Run(frame, "wait 8"));
            Assert.Contains("Started client", Log);
            Assert.Equal(2, Find<CarBehavior>("CarP1").id);

            host.Run(frame, "click GameCanvas/PanelMultiplayerControlsBlue/Left", "wait 1");
            Assert.NotEqual(0f, Find<Rigidbody2D>("CarP1/TyreBack").angularVelocity);

            // When the host phone quits mid-match, this game returns to the menu with the
            // left-the-game popup and its network stopped.
            host.Send("quit");
            Wait(3);
            Assert.Equal("Your opponent left the game.", TextAt("Canvas/MenuHandler/InfoPopup/Description"));
            Assert.False(NetworkClient.active || NetworkTransport.IsStarted);
        }
    }

    [Theory]
    [InlineData("1.15.0", true)]
    [InlineData("1.14.0", false)]
    [InlineData("1.13.9", false)]
    public void SearchingShowsTheMismatchForANewerPeerAndItsWayBackLeadsToTheMenu(string version, bool mismatch)
    {
        // A fake peer on a second transport host broadcasts a JSON payload with the given version.
        // 1.15.0 must show the mismatch screen, while 1.14.0 and 1.13.9 leave the search running.
        StartAtPhase(2);
        foreach (string command in Search)
        {
            Click(command.Substring(6));
        }
        EngineLoop.RunFrames(3);
        Assert.True(Active("GameCanvas/MultiplayerInfoScreen/Searching"));

        ConnectionConfig config = new ConnectionConfig();
        config.AddChannel(QosType.Reliable);
        int peer = NetworkTransport.AddHost(new HostTopology(config, 1), 0);
        char[] json = ("{\"senderID\":4294967295,\"version\":\"" + version + "\"}").ToCharArray();
        byte[] data = new byte[json.Length * 2];
        // BlockCopy copies each character's two bytes of UTF-16 as they are laid out in memory.
        Buffer.BlockCopy(json, 0, data, 0, data.Length);
        byte error;
        NetworkTransport.StartBroadcastDiscovery(peer, 47777, 1, 1, 1, data, data.Length, 1000, out error);
        Wait(1.5f);

        // The log must show the broadcast was received and taken as another player's.
        Assert.Contains(Log, m => m.StartsWith("listener got broadcast: it was someone elses"));
        Assert.Equal(mismatch, Active("GameCanvas/MultiplayerInfoScreen/VersionMismatch"));
        Assert.Equal(!mismatch, Active("GameCanvas/MultiplayerInfoScreen/Searching"));
        // Back from either screen must return to the main menu and stop the transport.
        Click("GameCanvas/MultiplayerInfoScreen/BackButton");
        EngineLoop.RunFrames(2);
        Assert.True(Active("Canvas/MenuHandler/MainMenu") && !NetworkTransport.IsStarted);
    }
}
