/*
 * Runs a football match on top of ClassicScene. A goal trigger calls GoalScored, which raises a
 * per-player flag, and HandleHits later reads that flag, checks the score against matchLength and
 * may end the game. A gameTime clock drives sudden death: after 10 seconds extra balls are spawned
 * through _scoreCounter, and at 13 seconds an alarm plays. Each goal sets the clock to -10, so the
 * next sudden death comes 20 seconds later. Cars that leave the field are destroyed and respawned
 * by the TryToSpawn coroutine once a spot near their spawn point is clear. Goals and retries share
 * the sudden-death ball list and two coroutine handles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FootballScene : ClassicScene
{
    /// <summary>
    /// Crowd ambience source, found or added on this object in HandleFootballSoundReset.
    /// </summary>
    protected AudioSource _crowdLoop;
    /// <summary>
    /// Set by GoalScored and cleared by HandleHits once that goal has been processed.
    /// </summary>
    protected bool _p1Goal = false, _p2Goal = false;
    protected static int adCounter = 1;
    protected override void OnEnable()
    {
        // Demo mode is cleared before base.OnEnable runs; the football scores are zeroed after it.
        GameManager.Instance.matchSettings.demoMode = false;
        base.OnEnable();
        GameManager.Instance.footballScore1 = 0;
        GameManager.Instance.footballScore2 = 0;
    }

    /// <summary>
    /// Seconds since the round start, retry or last goal; GoalScored sets it negative to push
    /// sudden death back.
    /// </summary>
    private float gameTime;
    private bool crowdSinging;
    private bool suddenDeathStarted;
    private bool suddenDeathAlarmStarted;
    private float crowdSingTime;
    protected override void Update()
    {
        base.Update();

        gameTime += Time.deltaTime;

        if (gameTime > 15f && crowdSinging == false)
        {
            crowdSinging = true;
        }

        // The flag makes sudden-death balls spawn once per cycle instead of every frame, until a
        // goal or Retry clears it.
        if (gameTime > 10f && suddenDeathStarted == false)
        {
            suddenDeathStarted = true;
            _scoreCounter.SpawnSuddendeathBalls();
        }

        // The alarm plays 3 seconds after the sudden-death balls appear.
        if (gameTime > 13f && suddenDeathAlarmStarted == false)
        {
            AudioManager.Instance.FXPlayOneShot("Sudden_Death_Counter", 1.0f, 1f, 0f);
            suddenDeathAlarmStarted = true;
        }

        // The singing window lasts 18 seconds of crowdSingTime, after which both values are reset.
        if (crowdSinging)
        {
            crowdSingTime += Time.deltaTime;

            if (crowdSingTime > 18f)
            {
                crowdSinging = false;
                crowdSingTime = 0;
            }
        }
    }

    /// <summary>
    /// Sudden-death balls are destroyed and their slots nulled before base.Retry; the list keeps
    /// its length, which is why null slots are skipped here and in ExplodeBallWithDelay.
    /// </summary>
    public override void Retry()
    {
        for (int i = 0; i < _scoreCounter.spawnedSuddenDeathBalls.Count; i++)
        {
            if (_scoreCounter.spawnedSuddenDeathBalls[i] != null)
            {
                Destroy(_scoreCounter.spawnedSuddenDeathBalls[i]);
                _scoreCounter.spawnedSuddenDeathBalls[i] = null;
            }
        }
        base.Retry();

        // Stopping the goal coroutines keeps a goal's delayed explosions and ball hiding from
        // running into the retried round.
        if (_explodeWithDelayRoutine != null)
        {
            StopCoroutine(_explodeWithDelayRoutine);
        }

        if (_hideBallWithDelayRoutine != null)
        {
            StopCoroutine(_hideBallWithDelayRoutine);
        }

        // gameTime restarts at 0, so the first sudden death after a retry comes at 10 seconds.
        suddenDeathStarted = false;
        suddenDeathAlarmStarted = false;
        gameTime = 0f;
    }

    public virtual void CarOutOfBounds(Transform car)
    {
        // StartCoroutine runs TryToSpawn up to its first yield at once, so the first spawn check
        // happens before the old car leaves cars; Destroy itself only takes effect at the end of
        // the frame.
        StartCoroutine(TryToSpawn(car));
        RemoveCar(car.gameObject, 0);
    }

    /// <summary>
    /// Drops the car's CarBehavior from cars, notifies OnCarRemoved and destroys the object, all in
    /// this one call.
    /// </summary>
    protected override void RemoveCar(GameObject car, float delay)
    {
        var cb = car.GetComponent<CarBehavior>();
        cars.Remove(cb);
        OnCarRemoved(cb);
        Destroy(car);
    }

    /// <summary>
    /// Both stamps use wall-clock time, so pauses and time scale are included in the logged
    /// durations.
    /// </summary>
    private DateTime _roundStartTime;
    private DateTime _ballSpawnTime;
    protected override void RestartRound()
    {
        base.RestartRound();
        _roundStartTime = DateTime.Now;
        _ballSpawnTime = DateTime.Now;

        HandleFootballSoundReset();
    }

    /// <summary>
    /// Switches to a fixed music track, then sets up a looping crowd clip at volume 0.8 on this
    /// object's AudioSource, adding one the first time.
    /// </summary>
    protected void HandleFootballSoundReset()
    {
        string musicFile;

        musicFile = "condimentconfig";

        if (musicFile == null)
        {
            musicFile = AudioManager.Instance.basicMusicFile;
        }

        AudioManager.Instance.ChangeMusic(musicFile);

        _crowdLoop = GetComponent<AudioSource>();

        if (_crowdLoop == null)
        {
            gameObject.AddComponent<AudioSource>();

            _crowdLoop = GetComponent<AudioSource>();
        }
        _crowdLoop.clip = AudioManager.Instance.GetAudioClip("Crowd_BasicLoop");
        _crowdLoop.volume = 0.8f;
        _crowdLoop.loop = true;
        _crowdLoop.playOnAwake = false;
        // FindMatchingGroups returns an array; indexing [0] needs at least one mixer group
        // matching "CarEngine".
        _crowdLoop.outputAudioMixerGroup = AudioManager.Instance.audioMixer.FindMatchingGroups("CarEngine")[0];
        _crowdLoop.Play();
    }
    /// <summary>
    /// Only one goal is handled per call: a pending P1 goal wins, and a P2 goal flagged in the same
    /// frame waits for the next call.
    /// </summary>
    protected override void HandleHits()
    {
        if (_p1Goal)
        {
            bool ended = false;

            // Ends when the score reaches matchLength; e.g. with matchLength 3, a score of 3 ends
            // the game.
            if (GameManager.Instance.footballScore1 >= GameManager.Instance.matchLength)
            {
                ended = true;
                // The win-matches mission counter only moves when player 2 is AI.
                if (GameManager.Instance.matchSettings.p2AIOn) IncreaseMissionEndCondition(Serializer.Mission.EndConditionType.FootballWinMatches, 1);

                var car = _gman.GetCar(_gman.ActiveP1Car).nameKey;
                // Both outcomes are logged under player 1's car name: value "1" for a P1 win and
                // "0" for a P2 win.
                AnalyticsController.Event($"Car {car}", new[] { "Game", "Ended" }, new Dictionary<string, string> { { "value", "1" } });
                EndGame();
            }
            OnPlayerScored(1, GameManager.Instance.footballScore1, ended);
            _p1Goal = false;
        }
        else if (_p2Goal)
        {
            bool ended = false;

            if (GameManager.Instance.footballScore2 >= GameManager.Instance.matchLength)
            {
                ended = true;

                var car = _gman.GetCar(_gman.ActiveP1Car).nameKey;
                AnalyticsController.Event($"Car {car}", new[] { "Game", "Ended" }, new Dictionary<string, string> { { "value", "0" } });
                EndGame();
            }
            OnPlayerScored(2, GameManager.Instance.footballScore2, ended);
            _p2Goal = false;
        }
    }

    protected override void EndGame()
    {
        // Stops recording after 0.3 s and logs the round length measured from RestartRound.
        base.EndGame();

        GameManager.Instance.EveryplayManager.StopRecording(0.3f);

        var duration = DateTime.Now - _roundStartTime;
        AnalyticsController.Event("RoundTime", new[] { "Round" }, new Dictionary<string, string> {
            { "value", duration.TotalSeconds.ToString() }
        });
    }

    protected virtual void ShowInterstitial()
    {
        if (_gman.currentMission == null)
        {
        }
    }

    /// <summary>
    /// Finds a clear place for the lost car's player and loads a fresh car there, waiting 0.3
    /// unscaled seconds between tries and looping until a place is found.
    /// </summary>
    IEnumerator TryToSpawn(Transform car)
    {
        // Any collider on these layers within radius 30 blocks a position.
        var checkLayer = (1 << LayerMask.NameToLayer("Cars")) | (1 << LayerMask.NameToLayer("Helmets")) | (1 << LayerMask.NameToLayer("FloatingVehicle")) |
            (1 << LayerMask.NameToLayer("Football")) | (1 << LayerMask.NameToLayer("Level"));
        var car1 = _gman.matchSettings.p1Car;
        var car2 = _gman.matchSettings.p2Car;
        var p1AI = _gman.matchSettings.p1AIOn;
        var p2AI = _gman.matchSettings.p2AIOn;
        // Any player value other than 1 respawns as player 2.
        var player = car.GetComponent<CarBehavior>().GetPlayer();
        Vector3 spawnPoint;
        if (player == 1)
        {
            spawnPoint = mapScript.SpawnPositionP1;
        }
        else
        {
            spawnPoint = mapScript.SpawnPositionP2;
        }
        while (true)
        {
            if (Physics2D.OverlapCircleAll(spawnPoint, 30, checkLayer).Length == 0)
            {
                if (player == 1)
                {
                    // Helmet -1 is passed for the respawned car, as SetCars also stores.
                    LoadCar(car1, -1, 1, p1AI, spawnPoint);
                }
                else
                {
                    LoadCar(car2, -1, 2, p2AI, spawnPoint);
                }
                yield break;
            }

            // Offsets are built once and kept in spawnOffsets for later calls.
            if (spawnOffsets == null)
            {
                spawnOffsets = new Vector3[] {
                    new Vector3(-50, 0, 0),
                    new Vector3(50, 0, 0),
                    new Vector3(50, 50, 0),
                    new Vector3(-50, 50, 0),
                    new Vector3(0, 70, 0) //Spawning over the car looks odd
                };
            }

            // Tried in order after the base point; e.g. from a spawn at (100, 0) the checks go
            // (100,0), (50,0), (150,0), (150,50), (50,50), (100,70).
            foreach (var offset in spawnOffsets)
            {
                if (Physics2D.OverlapCircleAll(spawnPoint + offset, 30, checkLayer).Length == 0)
                {
                    if (player == 1)
                    {
                        LoadCar(car1, -1, 1, p1AI, spawnPoint + offset);
                    }
                    else
                    {
                        LoadCar(car2, -1, 2, p2AI, spawnPoint + offset);
                    }
                    yield break;
                }
            }
            
            // The unscaled wait keeps retrying even when Time.timeScale is 0.
            yield return StartCoroutine(CoroutineUtils.WaitForUnscaledSeconds(0.3f));
        }
    }

    /// <summary>
    /// Only 1 and 2 set a goal flag; any other value still logs, resets the timers and runs the
    /// effects.
    /// </summary>
    public virtual void GoalScored(int player)
    {
        if (player == 1)
        {
            _p1Goal = true;
        }
        else if (player == 2)
        {
            _p2Goal = true;
        }

        // Logs seconds since the ball spawn or previous goal, then restarts that measure.
        var duration = DateTime.Now - _ballSpawnTime;
        AnalyticsController.Event("GoalTime", new[] { "Round" }, new Dictionary<string, string> {
            { "value", duration.TotalSeconds.ToString() }
        });

        _ballSpawnTime = DateTime.Now;
        // -10 puts sudden death 20 seconds away instead of 10, and clearing the flags lets it fire
        // again.
        gameTime = -10;
        suddenDeathStarted = false;
        suddenDeathAlarmStarted = false;

        // This coroutine starts first and runs up to its first wait at once, so the main ball
        // explodes before HideBallWithDelay deactivates it on the next line; both handles are kept
        // for Retry.
        _explodeWithDelayRoutine = StartCoroutine(ExplodeBallWithDelay(0.3f));

        _hideBallWithDelayRoutine = StartCoroutine(HideBallWithDelay(0.8f));

        PlayGoalSoundEffects();
    }

    protected override void UpdatePlayerStatistics()
    {
    }

    /// <summary>
    /// Reads the scores as they stand when called; if either has reached matchLength, the victory
    /// horn and crowd play instead of the normal goal sounds.
    /// </summary>
    protected void PlayGoalSoundEffects()
    {
        if (GameManager.Instance.footballScore1 < GameManager.Instance.matchLength && GameManager.Instance.footballScore2 < GameManager.Instance.matchLength)
        {
            //goal
            AudioManager.Instance.FXPlayOneShot("Goal_Horn_var2", 1f, 1f, 0f);
            AudioManager.Instance.PlayRandomFXOneShot(new string[] { "Crowd_Goal_01", "Crowd_Goal_02" }, 1f, 1f, 0f);
        }
        else
        {
            AudioManager.Instance.FXPlayOneShot("Goal_Horn", 1f, 1f, 0f);
            AudioManager.Instance.FXPlayOneShot("Crowd_Victory", 1f, 1f, 0f);
        }
    }

    protected Coroutine _explodeWithDelayRoutine, _hideBallWithDelayRoutine;
    /// <summary>
    /// Does nothing unless the main ball has a BallExplosion. It explodes that ball with 4500,
    /// waits delay, then explodes and destroys each sudden-death ball with 500, 0.1 s apart,
    /// nulling each slot.
    /// </summary>
    protected IEnumerator ExplodeBallWithDelay(float delay)
    {
        var ballExplosion = _scoreCounter.ball.GetComponent<BallExplosion>();
        if (ballExplosion != null)
        {
            ballExplosion.Explode(4500);
            yield return new WaitForSeconds(delay);

            for (int i = 0; i < _scoreCounter.spawnedSuddenDeathBalls.Count; i++)
            {
                if (_scoreCounter.spawnedSuddenDeathBalls[i] != null)
                {
                    var be = _scoreCounter.spawnedSuddenDeathBalls[i].GetComponent<BallExplosion>();
                    if (be != null)
                    {
                        be.Explode(500);
                    }

                    Destroy(_scoreCounter.spawnedSuddenDeathBalls[i]);
                    _scoreCounter.spawnedSuddenDeathBalls[i] = null;

                    yield return new WaitForSeconds(0.1f);
                }
            }
        }
    }

    /// <summary>
    /// Deactivates the main ball and moves it to ballHiddenPosition when one is set.
    /// </summary>
    protected IEnumerator HideBallWithDelay(float delay)
    {
        _scoreCounter.ball.SetActive(false);
        if (_scoreCounter.ballHiddenPosition != null)
        {
            _scoreCounter.ball.transform.position = _scoreCounter.ballHiddenPosition.transform.position;
        }
        yield return new WaitForSeconds(delay);
    }

    public void BallOutOfBounds()
    {
        _scoreCounter.RespawnBall();
    }

    #region Double finish car
    /// <summary>
    /// Requires SetCars first; without stored settings nothing is loaded. Each player gets a second
    /// car at the offset spawn stored there.
    /// </summary>
    public void CreateCarDoubles()
    {
        if (car1set != null)
        {
            car1dup = LoadCar(car1set.car, car1set.helmet, car1set.player, car1set.ai, car1set.spawn).gameObject;
            car2dup = LoadCar(car2set.car, car2set.helmet, car2set.player, car2set.ai, car2set.spawn).gameObject;
        }
    }

    /// <summary>
    /// Must follow CreateCarDoubles, since car1dup and car2dup are read without null checks.
    /// </summary>
    public void DestroyCarDoubles()
    {
        cars.Remove(car1dup.GetComponent<CarBehavior>());
        Destroy(car1dup);
        cars.Remove(car2dup.GetComponent<CarBehavior>());
        Destroy(car2dup);
    }

    public void SetCars(int car1, int car2, Vector3 spawn1, Vector3 spawn2, bool p1AI, bool p2AI)
    {
        car1set = new carsettings();
        car2set = new carsettings();

        car1set.car = car1;
        car2set.car = car2;

        car1set.ai = p1AI;
        car2set.ai = p2AI;

        car1set.helmet = -1;
        car2set.helmet = -1;

        car1set.player = 1;
        car2set.player = 2;

        // Doubles spawn 30 up and 30 outward from each map spawn: P1 to the left, P2 to the right.
        car1set.spawn = mapScript.SpawnPositionP1;
        car1set.spawn += new Vector3(-30, 30, 0);

        car2set.spawn = mapScript.SpawnPositionP2;
        car2set.spawn += new Vector3(30, 30, 0);
    }

    private class carsettings
    {
        public int car;
        public int helmet;
        public int player;
        public bool ai;
        public Vector3 spawn;
    }
    private carsettings car1set, car2set;
    private GameObject car1dup, car2dup;
    private bool initDuplicates = true;
    #endregion
    /// <summary>
    /// Filled on first use by TryToSpawn.
    /// </summary>
    private Vector3[] spawnOffsets;
}
