/// <summary>
/// Play Games leaderboard ids. The values are placeholders to be replaced by the game's own ids.
/// </summary>
public static class GPGSIds
{
    public const string leaderboard_challenge_time_attack = "YOUR_LEADERBOARD_ID_1";
    public const string leaderboard_longest_distance = "YOUR_LEADERBOARD_ID_2";
    public const string leaderboard_survivor_time_attack = "YOUR_LEADERBOARD_ID_3";
}
