/// <summary>
/// The kind of game being played; GameGlobals.LevelLoaded picks it from the active scene's name.
/// </summary>
public enum GameModes
{
    normal,
    endless,
    survivor,
    sports
}
