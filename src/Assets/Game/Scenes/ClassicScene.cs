/// <summary>
/// Runs a classic match on top of BaseScene: every round both cars respawn at their set positions,
/// and a helmet hit decides who scores. HandleHits turns hits into a round end and a point.
/// IsGameOver and EndGame compare the running scores with the match length. HostPlayerScored
/// applies an outside score locally, either as helmet hits or, in the football subclass, as a goal.
/// UpdatePlayerStatistics adds per-mode and flawless counts.
/// </summary>
public class ClassicScene : BaseScene
{
    protected ScoreCounter _scoreCounter;

    private int _score1;
    private int _score2;

    protected override void OnEnable()
    {
        base.OnEnable();
        _scoreCounter = mapScript.GetComponentInChildren<ScoreCounter>();
    }

    public override void StartGame()
    {
        _score1 = 0;
        _score2 = 0;
        base.StartGame();
    }

    protected override void RestartRound()
    {
        base.RestartRound();

        GameManager.MatchSettings settings = _gman.matchSettings;
        LoadCar(settings.p1Car, settings.p1Helmet, 1, settings.p1AIOn, mapScript.SpawnPositionP1);
        LoadCar(settings.p2Car, settings.p2Helmet, 2, settings.p2AIOn, mapScript.SpawnPositionP2);

        // Respawns the ball only when the map has a score counter with a ball.
        if (_scoreCounter != null && _scoreCounter.ball != null)
        {
            _scoreCounter.RespawnBall();
        }
    }

    protected override void HandleHits()
    {
        // Nothing to do once the round is over or while no helmet has been hit.
        if (roundOver || (!_helmet1Hit && _aiHelmetsHit.Count == 0))
        {
            return;
        }

        // Both sides hit at once counts as a draw: the round ends and a zero score is reported
        // with no winner.
        if (_helmet1Hit && _aiHelmetsHit.Count > 0)
        {
            EndRound(false);
            OnPlayerScored(0, 0, false);
            return;
        }

        // A hit on helmet 1 means player 2 scores, and a hit only on the other side means player 1
        // scores.
        int player = _helmet1Hit ? 2 : 1;
        int score = player == 1 ? ++_score1 : ++_score2;
        // With a match length of 3, a score going from 2 to 3 wins.
        bool won = score >= _gman.matchLength;
        EndRound(player == 1);
        OnPlayerScored(LocalPlayer(player), score, won);
    }

    public void HostPlayerScored(int player, int score)
    {
        FootballScene football = this as FootballScene;
        if (football == null)
        {
            // Outside football, the score is replayed by hitting the helmet of every car that is
            // not the scorer's, so the normal hit handling awards the point.
            foreach (CarBehavior car in cars)
            {
                if (car.GetPlayer() != player)
                {
                    HelmetHit(car.GetComponentInChildren<HelmetBehavior>());
                }
            }
            return;
        }

        // In football, the given score is stored on the game manager before the counter and the
        // goal effects are updated.
        if (player == 1)
        {
            _gman.footballScore1 = score;
        }
        else
        {
            _gman.footballScore2 = score;
        }
        _scoreCounter.ScoreForPlayer(player);
        football.GoalScored(player);
    }

    protected override bool IsGameOver()
    {
        Serializer.Mission mission = _gman.currentMission;
        // The game also ends when an active mission has failed, even if neither score is reached.
        return _score1 >= _gman.matchLength || _score2 >= _gman.matchLength || (mission != null && mission.active && mission.Failed());
    }

    protected override void EndGame()
    {
        // Only player 1 reaching the match length advances the WinGames condition.
        if (_score1 >= _gman.matchLength)
        {
            IncreaseMissionEndCondition(Serializer.Mission.EndConditionType.WinGames, 1);
        }
        base.EndGame();
    }

    protected override void UpdatePlayerStatistics()
    {
        base.UpdatePlayerStatistics();

        Serializer.Statistics stats = _gman.PlayerData.statistics;
        if (_gman.matchSettings.p2AIOn)
        {
            stats.GamesPlayed1PScore++;
        }
        else
        {
            stats.GamesPlayed2PScore++;
        }

        // Flawless means player 1 won while player 2 stayed at 0.
        if (_score1 >= _gman.matchLength && _score2 == 0)
        {
            stats.FlawlessVictories++;
        }
    }
}
