/*
 * Keeps the football score for one arena. Start links both goals to this counter, spawns the ball
 * and queues it on the launcher. ScoreForPlayer, called with 1 or 2, raises the matching
 * GameManager score, plays the goal animation and schedules RespawnBall after ballRespawnTime. The
 * ballSpawned flag makes a ball count only once until it is respawned. On a pure network client
 * the scores are not raised locally and RespawnBall does nothing; the networked ball is polled for
 * by tag instead. The Use*Ball methods swap the current ball for a special prefab.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Utils;

public class ScoreCounter : MonoBehaviour
{
    /// <summary>
    /// Shared by every ScoreCounter: Start, RespawnBall and the Use*Ball methods all overwrite it,
    /// so with two counters it holds whichever ball was set last.
    /// </summary>
    [HideInInspector] public static GameObject currentBall;
    public int myID;
    public GameObject ball;
    public GameObject[] specialBalls;
    public GameObject normalBall;
    public GameObject cowBall;
    public GameObject gui;
    public GameObject redGoal;
    public GameObject blueGoal;
    public GameObject[] suddenDeathBalls;
    /// <summary>
    /// Sized to match suddenDeathBalls in Start and filled slot by slot in SpawnSuddendeathBalls.
    /// </summary>
    [HideInInspector] public IList<GameObject> spawnedSuddenDeathBalls;
    public GameObject ballSpawn;
    public GameObject ballHiddenPosition;
    public GameObject blueGoalLights;
    public GameObject redGoalLights;
    public GUIText text1;
    public GUIText text2;

    public float ballRespawnTime;
    /// <summary>
    /// True while a ball is in play: ScoreForPlayer ignores goals while it is false, and
    /// RespawnBall sets it again.
    /// </summary>
    public bool ballSpawned = false;

    public GameObject ballLauncher;

    private FootballScene sceneScript;

    // the number to give each score counter, each FB arena can have 2 of them
    public static int id = 0;

    /// <summary>
    /// The lookups by child path run only for fields left empty in the inspector, so the prefab
    /// must keep those child names.
    /// </summary>
    void Start()
    {
        // get the ballLauncher
        if (ballLauncher == null)
        {
            ballLauncher = transform.Find("BallLauncherContainer/BallLauncher").gameObject;
        }
        
        // get red goal
        if (redGoal == null)
        {
            redGoal = transform.Find("NewGoalRed").gameObject;
        }
        // Points each goal's FootballGoal at this counter; only the blue goal is given a
        // scoringPlayer here (2), and the red goal keeps its own value.
        redGoal.transform.GetChild(0).Find("Goal1").GetComponent<FootballGoal>().game = this;

        // get blue goal
        if (blueGoal == null)
        {
            blueGoal = transform.Find("NewGoalBlue").gameObject;
        }
        blueGoal.transform.GetChild(0).Find("Goal2").GetComponent<FootballGoal>().game = this;
        blueGoal.transform.GetChild(0).Find("Goal2").GetComponent<FootballGoal>().scoringPlayer = 2;

        // set the id of this counter
        id++;
        // The static id is not reset here, so each new counter gets the next number: the first
        // counter is 1, the second 2, and a counter created after those is 3.
        myID = id;
        
        // display score counters
        if (SingletonBase<GameManager>.Instance.footballScore1 > 0 || SingletonBase<GameManager>.Instance.footballScore2 > 0)
        {
            if (!SingletonBase<GameManager>.Instance.matchSettings.demoMode && 
                !(SingletonBase<GameManager>.Instance.matchSettings.gameMode == GameMode.Multiplayer &&
                  SingletonBase<GameManager>.Instance.multiplayerSettings.multiplayerMode == GameManager.MultiplayerMode.Football) &&
                  SingletonBase<GameManager>.Instance.matchSettings.gameMode != GameMode.Football)
            {
                gui.SetActive(true);
                text1.text = SingletonBase<GameManager>.Instance.footballScore1.ToString();
                text2.text = SingletonBase<GameManager>.Instance.footballScore2.ToString();
            }
        }

        sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<FootballScene>();

        // A pure client, with no server in this process, adopts the networked ball; the local
        // spawn below still runs.
        if (NetworkClient.active && !NetworkServer.active)
        {
            //need to wait for the ball to show up
            StartCoroutine(WaitForClientBall());
        }

        // create ball
        ball = Instantiate(normalBall, ballSpawn.transform.position, Quaternion.identity);
        currentBall = ball;
        // Detached from the arena, so destroying the counter would not take the ball with it;
        // OnDestroy removes it explicitly for that reason.
        ball.transform.parent = null;
        ball.SetActive(true);

        if (ballLauncher != null)
        {
            // Clearing first leaves this ball as the only entry waiting to be launched.
            ballLauncher.GetComponent<BallLauncher>().ClearQueue();
            ballLauncher.GetComponent<BallLauncher>().AddToLaunchQueue(ball);
        }

        ballSpawned = true;

        spawnedSuddenDeathBalls = new GameObject[suddenDeathBalls.Length];
    }

    /// <summary>
    /// Every 0.3 seconds it looks up an object tagged Football, adopts it as ball and parents it
    /// under this counter; the loop has no exit, so it keeps doing this for as long as the
    /// coroutine runs.
    /// </summary>
    private IEnumerator WaitForClientBall()
    {
        if (NetworkServer.active)
        {
            yield break;
        }

        while (true)
        {
            GameObject multiplayerBall = GameObject.FindGameObjectWithTag("Football");
            if (multiplayerBall != null)
            {
                ball = multiplayerBall;
                multiplayerBall.transform.parent = transform;
            }

            yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(0.3f));
        }
    }

    public void ScoreForPlayer(int player)
    {
        // Runs before the ballSpawned check, so even an ignored goal empties the launcher queue.
        ballLauncher.GetComponent<BallLauncher>().ClearQueue();

        if (!ballSpawned)
        {
            return;
        }

        // Demo mode keeps no score and only schedules a respawn.
        if (SingletonBase<GameManager>.Instance.matchSettings.demoMode)
        {
            Invoke("RespawnBall", ballRespawnTime);
            ballSpawned = false;
            return;
        }

        // The first goal of a match reveals the score GUI, unless a football mode is active.
        if (SingletonBase<GameManager>.Instance.footballScore1 == 0 &&
            SingletonBase<GameManager>.Instance.footballScore2 == 0)
        {
            if (!(SingletonBase<GameManager>.Instance.matchSettings.gameMode == GameMode.Multiplayer &&
                  SingletonBase<GameManager>.Instance.multiplayerSettings.multiplayerMode ==
                  GameManager.MultiplayerMode.Football) &&
                  SingletonBase<GameManager>.Instance.matchSettings.gameMode != GameMode.Football)
            {
                gui.SetActive(true);
            }
        }

        if (player == 1)
        {
            // red goal scored
            if (redGoal != null)
            {
                redGoal.GetComponent<Animator>().SetTrigger("Goal");
            }

            // Only a host or an offline game raises the score; a pure client just redraws the text
            // from GameManager's value.
            if (!NetworkClient.active || NetworkServer.active)
            {
                SingletonBase<GameManager>.Instance.footballScore1++;
            }

            text1.text = SingletonBase<GameManager>.Instance.footballScore1.ToString();

            // With an AI second player, a player 1 goal adds to FootballGoals mission progress and
            // a player 2 goal adds to FootballOpponentGoals.
            if (SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
            {
                sceneScript.IncreaseMissionEndCondition(Serializer.Mission.EndConditionType.FootballGoals, 1);
            }
        }
        else if (player == 2)
        {
            //blue goal scored
            // turn on goal scored light
            if (blueGoal != null)
            {
                blueGoal.GetComponent<Animator>().SetTrigger("Goal");
            }

            if (!NetworkClient.active || NetworkServer.active)
            {
                SingletonBase<GameManager>.Instance.footballScore2++;
            }

            text2.text = SingletonBase<GameManager>.Instance.footballScore2.ToString();

            if (SingletonBase<GameManager>.Instance.matchSettings.p2AIOn)
            {
                sceneScript.IncreaseMissionEndCondition(Serializer.Mission.EndConditionType.FootballOpponentGoals, 1);
            }
        }

        // In either football mode the scene is told who scored; every branch schedules
        // RespawnBall.
        if (SingletonBase<GameManager>.Instance.multiplayerSettings.multiplayerMode ==
            GameManager.MultiplayerMode.Football && NetworkServer.active)
        {
            sceneScript.GoalScored(player);
            Invoke("RespawnBall", ballRespawnTime);
        }
        else if (SingletonBase<GameManager>.Instance.matchSettings.gameMode == GameMode.Football)
        {
            sceneScript.GoalScored(player);
            Invoke("RespawnBall", ballRespawnTime);
        }
        else
        {
            Invoke("RespawnBall", ballRespawnTime);
        }

        // On a pure client ballSpawned stays true: RespawnBall returns early there, so clearing
        // the flag would make later goals be ignored.
        if (!NetworkClient.active || NetworkServer.active)
        {
            ballSpawned = false;
        }
    }

    public void RespawnBall()
    {
        // on the client, dont respawn because we already respawned in the RPC
        if (!NetworkServer.active && NetworkClient.active)
        {
            return;
        }

        // Outside demo mode, respawning stops once either score reaches matchLength. With
        // matchLength 5, the goal that makes a score 5 places no new ball.
        if (!SingletonBase<GameManager>.Instance.matchSettings.demoMode &&
            (SingletonBase<GameManager>.Instance.footballScore1 >= SingletonBase<GameManager>.Instance.matchLength ||
             SingletonBase<GameManager>.Instance.footballScore2 >= SingletonBase<GameManager>.Instance.matchLength))
        {
            return;
        }

        // Reuses the same ball object: it is reactivated, moved to the spawn point and has its
        // velocity, spin and rotation zeroed, so no motion carries over.
        ball.SetActive(true);
        ball.transform.position = ballSpawn.transform.position;
        Rigidbody2D rb = ball.GetComponent<Rigidbody2D>();
        rb.velocity = Vector2.zero;
        rb.angularVelocity = 0;
        rb.rotation = 0;

        ballSpawned = true;
        currentBall = ball;

        if (ballLauncher != null)
        {
            ballLauncher.GetComponent<BallLauncher>().ResetTimer();
            ballLauncher.GetComponent<BallLauncher>().AddToLaunchQueue(ball);
        }
    }

    /// <summary>
    /// Needs Start to have run first, because spawnedSuddenDeathBalls is created there.
    /// </summary>
    public void SpawnSuddendeathBalls()
    {
        ballLauncher.GetComponent<BallLauncher>().StartDelayedSuddenDeath(5f);

        for (var i = 0; i < suddenDeathBalls.Length; i++)
        {
            // The source object is moved before it is copied, so instance i appears at x = 30i -
            // 60, y = 200; three balls land at -60, -30 and 0.
            suddenDeathBalls[i].transform.position = new Vector2((i * 30) - 60, 200);
            GameObject sdBallInstance = Instantiate(suddenDeathBalls[i]);

            if (ballLauncher != null)
            {
                ballLauncher.GetComponent<BallLauncher>().AddToLaunchQueue(sdBallInstance);
            }

            spawnedSuddenDeathBalls[i] = sdBallInstance;
        }
    }

    public void HideBlueGoalLights()
    {
        blueGoalLights.SetActive(false);
    }

    public void HideRedGoalLights()
    {
        redGoalLights.SetActive(false);
    }

    /// <summary>
    /// Destroys the current ball and instantiates the specialBalls entry whose name equals name
    /// exactly, at the spawn point, then queues it for launch.
    /// </summary>
    public void UseSpecialBall(string name)
    {
        if (ball != null)
        {
            Destroy(ball.gameObject);
        }

        foreach (GameObject specialBall in specialBalls)
        {
            if (specialBall.name == name)
            {
                ball = Instantiate(specialBall, ballSpawn.transform.position, Quaternion.identity);
            }
        }
        currentBall = ball;
        ballLauncher.GetComponent<BallLauncher>().AddToLaunchQueue(ball);
    }

    /// <summary>
    /// index must be in the range 0 to GetNumberOfSpecialBalls() - 1.
    /// </summary>
    public void UseSpecialBall(int index)
    {
        if (ball != null)
        {
            Destroy(ball.gameObject);
        }

        ball = Instantiate(specialBalls[index], ballSpawn.transform.position, Quaternion.identity);
        currentBall = ball;
        ballLauncher.GetComponent<BallLauncher>().AddToLaunchQueue(ball);
    }

    /// <summary>
    /// Same swap as UseSpecialBall(string), with the fixed name FootballEnergy.
    /// </summary>
    public void UseEnergyBall()
    {
        if (ball != null)
        {
            Destroy(ball.gameObject);
        }

        foreach (GameObject specialBall in specialBalls)
        {
            if (specialBall.name == "FootballEnergy")
            {
                ball = Instantiate(specialBall, ballSpawn.transform.position, Quaternion.identity);
            }
        }
        currentBall = ball;
        ballLauncher.GetComponent<BallLauncher>().AddToLaunchQueue(ball);
    }

    /// <summary>
    /// Same swap as UseSpecialBall(string), with the fixed name FootballCow.
    /// </summary>
    public void UseCowBall()
    {
        if (ball != null)
        {
            Destroy(ball.gameObject);
        }

        foreach (GameObject specialBall in specialBalls)
        {
            if (specialBall.name == "FootballCow")
            {
                ball = Instantiate(specialBall, ballSpawn.transform.position, Quaternion.identity);
            }
        }
        currentBall = ball;
        ballLauncher.GetComponent<BallLauncher>().AddToLaunchQueue(ball);
    }

    /// <summary>
    /// Needed because Start unparents the ball, so it would otherwise outlive the arena.
    /// </summary>
    public void OnDestroy()
    {
        if (ball != null)
        {
            Destroy(ball.gameObject);
            ball = null;
        }
    }

    /// <summary>
    /// Static access to currentBall, so callers need no counter reference.
    /// </summary>
    public static GameObject getBall()
    {
        return currentBall;
    }

    public int GetNumberOfSpecialBalls()
    {
        return specialBalls.Length;
    }
}
