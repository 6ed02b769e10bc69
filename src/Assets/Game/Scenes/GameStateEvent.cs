/// <summary>
/// Names the four game and round start and end moments.
/// </summary>
public enum GameStateEvent
{
    RoundStarted,
    RoundEnded,
    GameStarted,
    GameEnded
}
