/// <summary>
/// The state of the level being played. A basketball match waits in countdown before it runs.
/// </summary>
public enum GameState
{
    running,
    countdown,
    levelCompleted
}
