using UnityEngine;

/// <summary>
/// Shared helpers: logging, player names and colours, time formatting and the short texts shown in
/// levels and on the results screen.
/// </summary>
public static class CGUtils
{
    static string[] nameStart = { "Bouncy", "Speedy", "Jumpy", "Rolling", "Happy", "Brave", "Tiny", "Lucky" };
    static string[] nameEnd = { "Ball", "Bounce", "Roller", "Hopper", "Sphere", "Pebble", "Comet", "Bubble" };

    static Color[] playerColors = {
        new Color(0.87f, 0.32f, 0.26f),
        new Color(0.25f, 0.52f, 0.96f),
        new Color(0.30f, 0.78f, 0.35f),
        new Color(0.98f, 0.80f, 0.18f)
    };

    /// <summary>
    /// Logs only while GameGlobals.isDebugEnabled is set.
    /// </summary>
    public static void DebugLog(string message)
    {
        if (GameGlobals.isDebugEnabled)
        {
            Debug.Log(message);
        }
    }

    public static void DebugLogError(string message)
    {
        Debug.LogError(message);
    }

    /// <summary>
    /// For example "JumpyComet42".
    /// </summary>
    public static string CreateRandomName()
    {
        return nameStart[Random.Range(0, nameStart.Length)] + nameEnd[Random.Range(0, nameEnd.Length)] + Random.Range(10, 100);
    }

    /// <summary>
    /// Reads "rrggbb", for example "dd5143".
    /// </summary>
    public static Color HexToColor(string hex)
    {
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        return new Color(r / 255f, g / 255f, b / 255f, 1f);
    }

    /// <summary>
    /// Player numbers count from 0; each of the four players has its own colour.
    /// </summary>
    public static Color GetPlayerColor(int playerNumber)
    {
        return playerColors[Mathf.Abs(playerNumber) % playerColors.Length];
    }

    /// <summary>
    /// Writes whole seconds as m:ss, so 180 gives "3:00" and 59.9 gives "0:59".
    /// </summary>
    public static string CovertSecondsToTimeInMinutesSeconds(float seconds)
    {
        return Levels.CovertEndlessScoreToTime(Mathf.FloorToInt(seconds));
    }

    /// <summary>
    /// A short tip for each tutorial level, empty for the rest.
    /// </summary>
    public static string GetLeveTipText(string levelName)
    {
        switch (levelName)
        {
            case "Tutorial_RollRight":
                return "Roll right to the flag";
            case "Tutorial_RollLeft":
                return "Roll left to the flag";
            case "Tutorial_LongJump":
                return "Roll fast before you jump to go far";
            case "Tutorial_HoldToBounce":
                return "Hold jump to bounce higher";
            case "Tutorial_Boxes":
                return "Jump from box to box";
            case "Tutorial_WallJump":
                return "Jump against a wall to jump off it";
            case "Tutorial_OneWallJumping":
                return "Keep jumping to climb one wall";
            case "Tutorial_CrublingObjectsEvenEasier":
            case "Tutorial_CrublingObjects":
                return "Cracked blocks break when you touch them";
            case "Tutorial_SawBladeShooter":
                return "Watch out for the saw blades";
            case "Tutorial_Doors":
                return "Hit a switch to open its doors";
            case "Tutorial_OnOffBlocksTiming":
                return "Blocks come and go, time your jumps";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// The endless results message, picked by the distance rolled.
    /// </summary>
    public static string GetGameOverMessage(int distance)
    {
        if (distance < 100)
        {
            return "Keep rolling!";
        }
        if (distance < 500)
        {
            return "Nice run!";
        }
        return "Amazing distance!";
    }

    /// <summary>
    /// The survivor results message, picked by the seconds survived.
    /// </summary>
    public static string GetGameOverMessageSurvivor(int seconds)
    {
        if (seconds < 30)
        {
            return "Try to stay on top!";
        }
        if (seconds < 90)
        {
            return "Good survival!";
        }
        return "Unstoppable!";
    }

    /// <summary>
    /// The basketball results message, picked by the score.
    /// </summary>
    public static string GetGameOverMessageBasketball(int score)
    {
        if (score < 10)
        {
            return "Keep shooting!";
        }
        if (score < 30)
        {
            return "Nice shooting!";
        }
        return "All star!";
    }
}
