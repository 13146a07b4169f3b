/// <summary>
/// Holds one high-score list entry as six public strings, each copied unchanged from the
/// constructor's matching argument, so score, rank and levels completed stay text with no parsing
/// or checking here.
/// </summary>
public class HighScoreListItem
{
    public string playerName;
    public string playerScore;
    public string rank;
    public string playerUniqueID;
    public string countryCode;
    public string levelsCompleted;

    public HighScoreListItem(string playerName_, string playerScore_, string rank_, string playerUniqueID_, string countryCode_, string levelsCompleted_)
    {
        this.playerName = playerName_;
        this.playerScore = playerScore_;
        this.playerUniqueID = playerUniqueID_;
        this.countryCode = countryCode_;
        this.rank = rank_;
        this.levelsCompleted = levelsCompleted_;
    }
}
