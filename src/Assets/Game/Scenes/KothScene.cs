/*
 * Runs king of the hill: the player's car fights a stream of AI enemy cars and scores one point
 * per AI helmet hit. The round ends when the player's helmet is hit or a score target or mission
 * goal is met. Update counts down spawnTimer and calls SpawnEnemy, which picks a free spawn point
 * and an enemy car and helmet from the active mission's pools. HandleHits turns hits into score,
 * statistics, difficulty changes and mission progress, saving as it goes, and EndGame pays coins
 * by score.
 */
using System.Collections.Generic;
using UnityEngine;

public class KothScene : BaseScene
{
    private int score;
    private float spawnTimer;
    /// <summary>
    /// Counts successful enemy spawns and is compared with _roundSettings.spawnEnemies in
    /// SpawnEnemy.
    /// </summary>
    private float _enemiesSpawned;
    /// <summary>
    /// Seconds until the next spawn once only one car is left.
    /// </summary>
    private float noOpponentsLeftSpawnDelay = 1;

    protected override void Update()
    {
        base.Update();
        if (!roundOver)
        {
            spawnTimer -= Time.deltaTime;
            // An active mission with a custom interval caps the running timer, so a shorter
            // interval takes effect at once; e.g. 5 s left with a custom 2 s becomes 2 s.
            if (_gman.currentMission != null && _gman.currentMission.active)
            {
                if (_gman.currentMission.useCustomSpawnInterval)
                {
                    if (spawnTimer > _gman.currentMission.customSpawnInterval)
                    {
                        spawnTimer = _gman.currentMission.customSpawnInterval;
                    }
                }
            }

            // On expiry the timer is reloaded before spawning; SpawnEnemy overwrites it with 1
            // when it finds no room.
            if (spawnTimer <= 0)
            {
                if (_gman.currentMission != null && _gman.currentMission.active)
                {
                    if (_gman.currentMission.useCustomSpawnInterval)
                    {
                        spawnTimer = _gman.currentMission.customSpawnInterval;
                    }
                    else
                    {
                        spawnTimer = _roundSettings.spawnInterval;
                    }
                }
                else
                {
                    spawnTimer = _roundSettings.spawnInterval;
                }
                SpawnEnemy();
            }

            // A completed active mission ends the round as a player 1 win.
            if (_gman.currentMission != null && _gman.currentMission.active && _gman.currentMission.completed)
            {
                OnPlayerScored(1, 0, true);
                EndRound(true);
            }
        }
    }

    protected override void RestartRound()
    {
        base.RestartRound();
        score = 0;
        _enemiesSpawned = 0;

        var car = _gman.matchSettings.p1Car;
        var helmet = _gman.matchSettings.p1Helmet;
        var ai = _gman.matchSettings.p1AIOn;
        // Player 1 starts at the map's P1 spawn; one enemy starts at the P2 spawn when
        // spawnEnemies is non-zero, negative values included.
        LoadCar(car, helmet, 1, ai, mapScript.SpawnPositionP1);

        if (_roundSettings.spawnEnemies != 0)
        {
            LoadCar(GetEnemyCar(), GetEnemyHelmet(), 2, true, mapScript.SpawnPositionP2);
            _enemiesSpawned++;
        }

        // Counts players whose AI flag is off, 0 to 2, for the recording metadata.
        int humanPlayers = _gman.matchSettings.p1AIOn ? 0 : 1;
        humanPlayers += _gman.matchSettings.p2AIOn ? 0 : 1;

        _gman.EveryplayManager.ResetMetaData();
        _gman.EveryplayManager.metadata.car1Id = cars[0].id;
        _gman.EveryplayManager.metadata.levelId = mapScript.id;
        _gman.EveryplayManager.metadata.gameMode = Utils.GameMode.Koth;
        _gman.EveryplayManager.metadata.humanPlayers = humanPlayers;
        _gman.EveryplayManager.metadata.helmet1Id = cars[0].GetHelmetId();
        _gman.PlayerData.statistics.IncreasePlayTimesToCar(cars[0].id);

        // The first timed spawn waits a full spawnInterval.
        spawnTimer = _roundSettings.spawnInterval;
    }

    /// <summary>
    /// Processes AI helmet hits first, then the sudden-death reset, then the player's own helmet.
    /// </summary>
    protected override void HandleHits()
    {
        if (_aiHelmetsHit.Count > 0)
        {
            Serializer.Statistics stats = _gman.PlayerData.statistics;
            foreach (var aiHelmet in _aiHelmetsHit)
            {
                // The helmet's parent is taken as its car, which is removed with delay 1.
                var car = aiHelmet.transform.parent.gameObject;
                RemoveCar(car, 1);

                // Kills only add score when the mission does not win by collecting items.
                if (_gman.currentMission == null || _gman.currentMission.roundSettingsOverride == null || !_gman.currentMission.roundSettingsOverride.winByCollectingItems)
                {
                    score += 1;
                    OnPlayerScored(1, score, false);
                }

                stats.HelmetSmashed++;
                Debug.Log("stats added: 1 helmet smashed");

                // helmetID 25 also counts toward UnicornsKilled.
                if (aiHelmet.GetComponent<HelmetBehavior>().helmetID == 25)
                {
                    stats.UnicornsKilled++;
                    Debug.Log("stats added: unicorn killed");
                }

                if (!roundOver)
                {
                    // Difficulty within this round rises by 1 per kill, up to 10.
                    if (_currentGameDifficulty < 10)
                    {
                        _currentGameDifficulty += 1;
                        Debug.Log("Current game difficulty set to " + _currentGameDifficulty);
                    }
                }

                SetMissionEndConditionUpTo(Serializer.Mission.EndConditionType.KothScore, score);
                if (!roundOver)
                {
                    // A scoreToEndGame of 0 or less means there is no score target.
                    if (_roundSettings.scoreToEndGame > 0 && score >= _roundSettings.scoreToEndGame)
                    {
                        OnPlayerScored(2, 0, true);
                        EndRound(true);
                    }
                }

                if (_gman.currentMission != null && _gman.currentMission.active)
                {
                    // Killing the mission's specific helmet or car counts toward KillSpecificEnemy
                    // and ends the round.
                    if (_gman.currentMission.specificHelmetToKill > 0 || _gman.currentMission.specificCarToKill > 0)
                    {
                        var hb = aiHelmet.GetComponent<HelmetBehavior>();
                        var cb = car.GetComponent<CarBehavior>();
                        if (!roundOver && hb.helmetID == _gman.currentMission.specificHelmetToKill)
                        {
                            _gman.currentMission.IncreaseConditionTypeBy(Serializer.Mission.EndConditionType.KillSpecificEnemy, 1);
                            OnPlayerScored(2, 0, true);
                            EndRound(true);
                        }
                        if (!roundOver && cb.id == _gman.currentMission.specificCarToKill)
                        {
                            _gman.currentMission.IncreaseConditionTypeBy(Serializer.Mission.EndConditionType.KillSpecificEnemy, 1);
                            OnPlayerScored(2, 0, true);
                            EndRound(true);
                        }
                    }
                }
            }

            _gman.SaveGame();

            // With only one car left, the next enemy comes after noOpponentsLeftSpawnDelay.
            if (cars.Count == 1)
            {
                spawnTimer = noOpponentsLeftSpawnDelay;
            }

            AudioManager.Instance.PlayRandomFXOneShot(new string[] { "crowd_cheer", "crowd_cheer2", "crowd_cheer3" }, 0.3f, 1f, 0f);

            _gman.EveryplayManager.metadata.kothScore = score;
        }
        // Any AI kill pulls sudden death back and restarts its timer when the round settings allow
        // resets.
        if (_aiHelmetsHit.Count > 0 && _roundSettings.suddenDeathResets)
        {
            mapScript.RetractSuddenDeath(false);
            _suddenDeathTimer = _roundSettings.suddenDeathResetTime;
        }

        // On a player helmet hit, a score of 0 updates statistics before EndRound(false); any
        // other score calls EndRound(true).
        if (_helmet1Hit)
        {
            OnPlayerScored(2, 0, true);
            mapScript.StopSuddenDeath();
            if (score == 0)
            {
                UpdatePlayerStatistics();
                EndRound(false);
            }
            else
            {
                EndRound(true);
            }

            _gman.EveryplayManager.metadata.winner = (int)Utils.Winner.Player2;

            // Saved difficulty drops by 1 after a score of 0 (not below 1), rises by 1 after a
            // score of 2 or more (not above 10), and stays the same after a score of 1.
            if (score < 1 && _gman.PlayerData.gameDifficulty > 1)
            {
                _gman.PlayerData.gameDifficulty -= 1;
            }
            else if (score >= 2 && _gman.PlayerData.gameDifficulty < 10)
            {
                _gman.PlayerData.gameDifficulty += 1;
            }
            Debug.Log("Game difficulty set to " + _gman.PlayerData.gameDifficulty);

            _gman.PlayerData.statistics.HelmetSmashed++;
            Debug.Log("stats added: 1 helmet smashed");

            _gman.SaveGame();
        }
    }

    /// <summary>
    /// No active mission, or an empty carPoolP2, gives car 0; an empty carPoolP2 returns before the
    /// alternative pool is checked.
    /// </summary>
    private int GetEnemyCar()
    {
        Serializer.Mission m = _gman.currentMission;
        if (m != null && m.active)
        {
            if (m.carPoolP2 == null || m.carPoolP2.Count == 0)
            {
                return 0;
            }

            if (m.summonP2CarsAndHelmetsInOrder && m.carPoolP2 != null && m.carPoolP2.Count > 0)
            {
                // In order, the index is clamped to the last car; e.g. with 3 cars the indices go
                // 0, 1, 2, 2. The index only advances here when there is no helmet pool; otherwise
                // GetEnemyHelmet advances it, and since LoadCar's arguments run left to right, the
                // car and helmet of one spawn share the same index.
                return (int)m.carPoolP2[Mathf.Min(m.carPoolP2.Count - 1, m.helmetPoolP2 != null && m.helmetPoolP2.Count > 0 ? m.p2PoolIndex : m.p2PoolIndex++)];
            }
            else if (m.useAlternativeCarPool && m.alternativeCarPoolP2 != null && m.alternativeCarPoolP2.Count > 0)
            {
                return m.alternativeCarPoolP2[UnityEngine.Random.Range(0, m.alternativeCarPoolP2.Count)];
            }
            return (int)m.carPoolP2[UnityEngine.Random.Range(0, m.carPoolP2.Count)];
        }
        return 0;
    }

    /// <summary>
    /// Falls back to helmet 0 without an active mission or a non-empty helmet pool.
    /// </summary>
    private int GetEnemyHelmet()
    {
        Serializer.Mission m = _gman.currentMission;
        if (m != null && m.active)
        {
            if (m.helmetPoolP2 != null && m.helmetPoolP2.Count > 0)
            {
                if (m.summonP2CarsAndHelmetsInOrder)
                {
                    return (int)m.helmetPoolP2[Mathf.Min(m.helmetPoolP2.Count - 1, m.p2PoolIndex++)];
                }
                return (int)m.helmetPoolP2[UnityEngine.Random.Range(0, m.helmetPoolP2.Count)];
            }
        }
        return 0;
    }

    private void SpawnEnemy()
    {
        // A negative spawnEnemies means no limit; at the limit, spawning stops unless the active
        // mission uses the alternative car pool.
        if (_roundSettings.spawnEnemies >= 0 && _enemiesSpawned >= _roundSettings.spawnEnemies)
        {
            if (_gman.currentMission != null && _gman.currentMission.active && _gman.currentMission.useAlternativeCarPool)
            {
                //We want to keep on spawning cars despite our max, so don't return here, continue on
            }
            else
            {
                return;
            }
        }
        var freePoints = new List<Vector3>();
        int checkLayer = (1 << LayerMask.NameToLayer("Cars")) | (1 << LayerMask.NameToLayer("Helmets")) | (1 << LayerMask.NameToLayer("FloatingVehicle"));
        foreach (var point in mapScript.GetFreeSpawnPositions())
        {
            // Spawning above the player needs a clear radius of 50; otherwise a 60-wide column
            // from 30 above the point to 1500 below it must hold no car, helmet or floating
            // vehicle.
            if (mapScript.allowSpawningAbovePlayer)
            {
                if (Physics2D.OverlapCircleAll(point, 50, checkLayer).Length == 0)
                {
                    freePoints.Add(point);
                }
            }
            else
            {
                if (Physics2D.OverlapAreaAll(new Vector2(point.x - 30, point.y + 30), new Vector2(point.x + 30, point.y - 1500), checkLayer).Length == 0)
                {
                    freePoints.Add(point);
                }
            }
        }

        // With no room, spawning is retried in 1 s; if at most one car remains, the sudden-death
        // timer is reset and shown, and sudden death is retracted.
        if (freePoints.Count == 0)
        {
            spawnTimer = 1f;
            if (cars.Count <= 1)
            {
                _suddenDeathTimer = _roundSettings.suddenDeathResetTime;
                OnSuddenDeathTimerTick((int)Mathf.Floor(_suddenDeathTimer));
                mapScript.RetractSuddenDeath(true);
            }
            return;
        }
        // Counted only after a free point is found.
        _enemiesSpawned++;

        var index = Random.Range(0, freePoints.Count);
        LoadCar(GetEnemyCar(), GetEnemyHelmet(), 2, true, freePoints[index]);
    }

    protected override void UpdatePlayerStatistics()
    {
        base.UpdatePlayerStatistics();
        Serializer.Statistics stats = _gman.PlayerData.statistics;

        stats.GamesPlayed1PKot++;
        // Running mean; e.g. 3 games averaging 4, then a score of 8, gives (3 × 4 + 8) / 4 = 5.
        stats.KotAverageScore = ((stats.GamesPlayed1PKot - 1) * stats.KotAverageScore + score) / stats.GamesPlayed1PKot;
        // The level high score is only raised outside an active mission or when the mission allows
        // it.
        if (_gman.currentMission == null || !_gman.currentMission.active || _gman.currentMission.allowsHighScore)
        {
            if (_gman.GetKothHighScoreForLevel(mapScript.id) < score)
            {
                _gman.SetKothHighScoreForLevel(mapScript.id, score);
            }
        }
        Debug.Log("updated stats for king of the hill");

        _gman.SaveGame();
    }

    protected override void EndGame()
    {
        base.EndGame();

        // 1 coin plus one per threshold reached, so 1 to 7 before the multiplier; e.g. a score of
        // 7 passes 1, 3 and 5 for 4 coins, or 8 with multiplier 2.
        int rewardCoins = 1;
        var thresholds = new int[] { 1, 3, 5, 10, 15, 20 };
        foreach (var threshold in thresholds)
        {
            if (score >= threshold)
            {
                rewardCoins++;
            }
        }
        rewardCoins *= _gman.GetRewardMultiplier();

        _gman.PlayerData.coins += rewardCoins;
        _gman.SaveGame();
    }
}
