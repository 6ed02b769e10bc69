/*
 * Plays football matches through the GameTest helpers and checks the visible result after each
 * step. Each test boots the menu or a prepared match, clicks UI objects by full hierarchy path,
 * feeds goals as trigger events and advances engine time. It then checks UI text, which objects
 * are present, rigidbody velocities, and the player data, both live (Data) and as read back from
 * the save file (Saved). Coin balances are read before a match and compared after a reward claim,
 * so only the claimed reward changes them. Stars is the shared prefix of the football score panel,
 * so renaming that panel breaks every star and win-text check.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;

public class FootballTests : GameTest
{
    const string Stars = "GameCanvas/PanelFootballModeUI/";

    /// <summary>
    /// Returns the names of all CarBehavior objects, sorted so that checks against expected arrays
    /// do not depend on scene order. An empty array means no car is in play, as between Retry and
    /// the tutorial start click.
    /// </summary>
    static string[] Cars()
    {
        return Object.FindObjectsOfType<CarBehavior>().Select(c => c.name).OrderBy(n => n).ToArray();
    }

    [Fact]
    public void FirstMatchFromTheMenuIsWonAndPaysTenCoins()
    {
        Start();
        // Start uses a fresh save folder, so this is the starting balance; the final checks expect
        // exactly this plus the 10-coin reward.
        int coins = Data.coins;
        Click("Canvas/MenuHandler/MainMenu/AnimatedFromBottom/Button1P");
        EngineLoop.RunFrames(2);
        // The splash text must say three goals, which is why exactly three Goal(1) calls below end
        // the match.
        Assert.Equal("Score 3 goals to win!", TextAt("GameCanvas/TutorialSplash/HelpText"));
        Click("GameCanvas/TutorialSplash/StartButton");
        Goal(1);
        Goal(1);
        Goal(1);

        // Star3 present and Star4 absent pins blue's star row to exactly three goals.
        Assert.True(Active(Stars + "P1GrayStars/Star3") && !Active(Stars + "P1GrayStars/Star4"));
        Assert.Equal("Blue wins!", TextAt(Stars + "WinText"));
        Assert.Equal(1, Saved.statistics.footballMatchesWon);
        // Both drones show their amounts, but only the normal one is claimed, so the balance must
        // rise by 10 and not by 60.
        Assert.Equal("10", TextAt("GameCanvas/Drones/RewardNormalDrone/Amount"));
        Assert.Equal("60", TextAt("GameCanvas/Drones/RewardBigDrone/Amount"));
        Click("GameCanvas/Drones/RewardNormalDrone/Claim");
        // The claim is credited during these three seconds; the live balance and the coin meter
        // text must agree afterwards.
        Wait(3);
        Assert.Equal(coins + 10, Data.coins);
        Assert.Equal((coins + 10).ToString(), TextAt("GameCanvas/CoinMeter/CoinCount"));

        // The Back button is reached only after the casino drone is started; MainMenuTests checks
        // that Back is absent before that click.
        Click("GameCanvas/Drones/CasinoDrone/MoveBase/CasinoStartButton");
        Click("GameCanvas/PanelGameOverMenu/Buttons/Back");
        EngineLoop.RunFrames(2);
        Assert.True(Active("Canvas/MenuHandler/MainMenu"));
    }

    [Fact]
    public void SecondPlayerWinsOnOneDeviceTheAdRewardPaysAndARetryStartsAfresh()
    {
        StartAtPhase(1);
        int coins = Data.coins;
        // With p2AI false both cars are human-driven, so the two-player control panel replaces the
        // one-player and daily-challenge panels.
        StartMatch(GameMode.Football, false);
        Assert.True(Active("GameCanvas/Panel2PControls") && !Active("GameCanvas/Panel1PControls") && !Active("GameCanvas/PanelDailyChallengeUI"));
        Click("GameCanvas/Panel2PControls/P2Left");
        // P2Left must spin only CarP2's front tyre, to 20, while CarP1's tyre stays at 0; this
        // shows that each left button drives only its own player's car.
        Assert.Equal(20f, Find<Rigidbody2D>("CarP2/TyreFront").angularVelocity);
        Assert.Equal(0f, Find<Rigidbody2D>("CarP1/TyreFront").angularVelocity);

        // Scores for red without the Goal helper, so that one frame later the score text and red's
        // Star10 can be checked before the 2.5 s after-goal pause ends.
        Physics2D.DeliverTriggerEnter(Find("Level/ScoreCounter/NewGoalBlue/Goal/Goal2"), ScoreCounter.getBall());
        EngineLoop.Frame();
        Assert.Equal("Red scores!", TextAt(Stars + "ScoreText"));
        Assert.True(Active(Stars + "P2GrayStars/Star10"));
        Wait(2.5f);
        Goal(2);
        Goal(2);
        Assert.Equal("Red wins!", TextAt(Stars + "WinText"));
        // Blue stays at 0 and red reaches 3. Red's win counts as a two-player match played but not
        // as a football match won.
        Assert.Equal(new[] { 0, 3 }, new[] { Gm.footballScore1, Gm.footballScore2 });
        Assert.Equal(1, Saved.statistics.football2PMatchesPlayed);
        Assert.Equal(0, Data.statistics.footballMatchesWon);
        Click("GameCanvas/Drones/RewardBigDrone/Claim");
        Wait(3);
        // The big drone pays 45 coins in this match.
        Assert.Equal(coins + 45, Data.coins);

        // After Retry no car exists until the tutorial start click. The new round begins with both
        // scores and red's stars cleared: one blue goal gives footballScore1 exactly 1.
        Click("GameCanvas/PanelGameOverMenu/Buttons/Retry");
        Assert.Empty(Cars());
        Click("GameCanvas/TutorialSplash/StartButton");
        Assert.Equal(new[] { "CarP1", "CarP2" }, Cars());
        Assert.Equal(0, Gm.footballScore2);
        Assert.False(Active(Stars + "P2GrayStars/Star10"));
        Goal(1);
        Assert.Equal(1, Gm.footballScore1);
    }

    [Fact]
    public void DriveAndJumpButtonsReachTheTyresAndBodiesAndJumpRecharges()
    {
        Start();
        StartMatch(GameMode.Football);
        Rigidbody2D body = Find<Rigidbody2D>("CarP1/Body");
        // Right must set both P1 tyres to -20 and turn the body the negative way; Left flips the
        // tyres to +20 and the body to positive.
        Click("GameCanvas/Panel1PControls/Right");
        Assert.Equal(-20f, Find<Rigidbody2D>("CarP1/TyreBack").angularVelocity);
        Assert.Equal(-20f, Find<Rigidbody2D>("CarP1/TyreFront").angularVelocity);
        Assert.True(body.angularVelocity < 0f);
        Click("GameCanvas/Panel1PControls/Left");
        Assert.Equal(20f, Find<Rigidbody2D>("CarP1/TyreFront").angularVelocity);
        Assert.True(body.angularVelocity > 0f);

        Click("GameCanvas/Panel1PControls/Jump");
        // A jump must give the body, the helmet and the back tyre the same velocity, with an
        // upward component, and show the blue stream.
        Vector2 jump = body.velocity;
        Assert.True(jump.y > 0f);
        Assert.Equal(jump, Find<Rigidbody2D>("CarP1/Helmet").velocity);
        Assert.Equal(jump, Find<Rigidbody2D>("CarP1/TyreBack").velocity);
        Assert.True(Active("CarP1/JumpController/BlueStream"));
        EngineLoop.Frame();
        // One frame after the jump the button is disabled. It stays disabled while the body keeps
        // the jump velocity, and becomes interactable again only after Release plus 0.6 s.
        Assert.False(Find<Button>("GameCanvas/Panel1PControls/Jump").interactable);
        Wait(1.5f);
        Assert.Equal(jump, body.velocity);
        Click("GameCanvas/Panel1PControls/Release");
        Wait(0.6f);
        Assert.True(Find<Button>("GameCanvas/Panel1PControls/Jump").interactable);
    }

    [Fact]
    public void TheAiWaitsThenAttacksTheBallOrGetsBehindItAndHopsOverItWhenClose()
    {
        Start();
        StartMatch(GameMode.Football);
        Rigidbody2D tyre = Find<Rigidbody2D>("CarP2/TyreFront");
        // The AI does nothing for the first 0.5 s and is driving its tyre at 20 by 0.7 s.
        Wait(0.5f);
        Assert.Equal(0f, tyre.angularVelocity);
        Wait(0.2f);
        Assert.Equal(20f, tyre.angularVelocity);
        // With the ball moved to x 300 the AI reverses to -20 without a hop. At x 230 its body
        // gains upward velocity, so the hop depends on the ball's position.
        ScoreCounter.getBall().transform.position = new Vector3(300f, 0f, 0f);
        EngineLoop.Frame();
        Assert.Equal(-20f, tyre.angularVelocity);
        Assert.Equal(0f, Find<Rigidbody2D>("CarP2/Body").velocity.y);
        ScoreCounter.getBall().transform.position = new Vector3(230f, 0f, 0f);
        EngineLoop.Frame();
        Assert.True(Find<Rigidbody2D>("CarP2/Body").velocity.y > 0f);
    }

    [Fact]
    public void PauseFreezesPlayUntilResumed()
    {
        Start();
        StartMatch(GameMode.Football);
        ScoreCounter counter = Find<ScoreCounter>("Level/ScoreCounter");
        // Pausing at 9.5 s, half a second before the sudden-death balls are due, shows that five
        // paused seconds spawn nothing. After Resume, 0.5 s more reaches the 10 s mark and the
        // first ball exists, so the timer counts only unpaused time.
        Wait(9.5f);
        Click("GameCanvas/Panel1PControls/Pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Active("GameCanvas/PanelPauseMenu") && Active("GameCanvas/Hud/PauseText") && !Active("GameCanvas/Panel1PControls"));
        Wait(5);
        Assert.Null(counter.spawnedSuddenDeathBalls[0]);

        Click("GameCanvas/PanelPauseMenu/Resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Active("GameCanvas/Panel1PControls") && !Active("GameCanvas/PanelPauseMenu") && !Active("GameCanvas/Hud/PauseText"));
        Wait(0.5f);
        Assert.NotNull(counter.spawnedSuddenDeathBalls[0]);
    }

    [Fact]
    public void SuddenDeathBallsComeAfterTenSecondsOfPlayAndAGoalClearsThem()
    {
        Start();
        StartMatch(GameMode.Football);
        ScoreCounter counter = Find<ScoreCounter>("Level/ScoreCounter");
        Wait(9.9f);
        // At 9.9 s every sudden-death slot is still empty. By 10.1 s three balls exist but are
        // inactive; by 15.1 s the first is active and falling at (0, -50); one second later all
        // are active.
        Assert.All(counter.spawnedSuddenDeathBalls, Assert.Null);
        Wait(0.2f);
        Assert.Equal(3, counter.spawnedSuddenDeathBalls.Count(b => b != null && !b.activeSelf));
        Wait(5);
        Assert.True(counter.spawnedSuddenDeathBalls[0].activeSelf);
        Assert.Equal(new Vector2(0f, -50f), counter.spawnedSuddenDeathBalls[0].GetComponent<Rigidbody2D>().velocity);
        Wait(1);
        Assert.All(counter.spawnedSuddenDeathBalls, b => Assert.True(b.activeSelf));

        // A goal empties every slot and leaves the main ball active. Goal waits 2.5 s, so the
        // slots are still empty 19.5 s after the goal and filled by 20.5 s.
        Goal(1);
        Assert.All(counter.spawnedSuddenDeathBalls, Assert.Null);
        Assert.True(ScoreCounter.getBall().activeSelf);
        Wait(17);
        Assert.All(counter.spawnedSuddenDeathBalls, Assert.Null);
        Wait(1);
        Assert.All(counter.spawnedSuddenDeathBalls, Assert.NotNull);
    }

    [Fact]
    public void MatchLengthOverrideFromTheDevelopmentMenuSetsTheGoalsToWin()
    {
        // A development build shows the testing menu. Each IncreaseOverride click raises the
        // override by one from Disabled, so five clicks make a five-goal match.
        Start(true);
        for (int i = 0; i < 5; i++)
        {
            Click("Canvas/MenuHandler/MainMenu/TestingMenu(Clone)/IncreaseOverride");
        }
        Click("Canvas/MenuHandler/MainMenu/AnimatedFromBottom/Button1P");
        EngineLoop.RunFrames(2);
        Assert.Equal("Score 5 goals to win!", TextAt("GameCanvas/TutorialSplash/HelpText"));
        // Both gray star rows must show a five-goal match before play starts.
        Assert.True(Active(Stars + "P1GrayStars/Gray5") && !Active(Stars + "P1GrayStars/Gray6"));
        Assert.True(Active(Stars + "P2GrayStars/Gray6") && !Active(Stars + "P2GrayStars/Gray5"));
        Click("GameCanvas/TutorialSplash/StartButton");
        for (int i = 0; i < 4; i++)
        {
            Goal(1);
        }
        // Four goals must not end a five-goal match; the fifth shows the win text.
        Assert.False(Active(Stars + "WinText"));
        Goal(1);
        Assert.True(Active(Stars + "WinText"));
    }

    [Fact]
    public void TheSpecialOfferAdPlaysTwoVersusTwoToFiveAndClosingItPlaysOneVersusOne()
    {
        // The special offer on level 51: watching the ad sets the match length to 5 and spawns
        // four cars.
        StartAtSpecialOffer(GameMode.Football, 51);
        Click("GameCanvas/SpecialOfferSplash/WatchAd");
        Assert.Equal(5, Gm.matchLength);
        Click("GameCanvas/TutorialSplash/StartButton");
        Assert.Equal(new[] { "CarP1", "CarP1-2", "CarP2", "CarP2-2" }, Cars());

        // Setting normalMatchCounter back to 2 before reloading Game brings the offer splash back,
        // as StartAtSpecialOffer does. Closing it gives a three-goal match with only the two -2
        // cars and no tutorial splash.
        Gm.normalMatchCounter = 2;
        LoadScene("Game");
        Click("GameCanvas/SpecialOfferSplash/Close");
        Assert.Equal(3, Gm.matchLength);
        Assert.Equal(new[] { "CarP1-2", "CarP2-2" }, Cars());
        Assert.False(Active("GameCanvas/TutorialSplash"));
    }
}
