/// <summary>
/// How a completed level ended; read together with GameState.levelCompleted.
/// </summary>
public enum LevelOutcome
{
    success,
    failed
}
