/*
 * Checks one-time setup on the first and later launches, the failure counter when a level is
 * reloaded, and the splash scene's sign-in and move to the menu. Setup runs from a SetupGame
 * component on a new object after one engine step. Clearing isOneTimeSetupCompleted lets the same
 * process act like a fresh launch.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void FirstLaunchSetsUpThePlayerAndLaterLaunchesCount()
    {
        new GameObject("Setup").AddComponent<SetupGame>();
        Engine.Step();

        string id = PlayerPrefs.GetString("playerUniqueID");
        string name = PlayerPrefs.GetString("PlayerName");
        // 36 characters is the length of a hyphenated GUID string. The first launch also stores a
        // play count of 1, a name, a rating prompt after 2 plays and the country us.
        Assert.Equal(36, id.Length);
        Assert.Equal(1, PlayerPrefs.GetInt("numberOfTimesPlayed"));
        Assert.NotEmpty(name);
        Assert.Equal(2, PlayerPrefs.GetInt("RatedGameAfterXPlays"));
        Assert.Equal("us", PlayerPrefs.GetString("CountryCode"));

        // The next launch of the game.
        GameGlobals.isOneTimeSetupCompleted = false;
        new GameObject("Setup").AddComponent<SetupGame>();
        Engine.Step();
        Assert.Equal(2, PlayerPrefs.GetInt("numberOfTimesPlayed"));
        Assert.Equal(id, PlayerPrefs.GetString("playerUniqueID"));
        Assert.Equal(name, PlayerPrefs.GetString("PlayerName"));

        // Later calls in the same session only reset the level state.
        GameGlobals.isStarCollectedOnLevel = true;
        // With the one-time flag still set, Setup clears level state without counting another
        // play.
        GameGlobals.Setup();
        Assert.Equal(2, PlayerPrefs.GetInt("numberOfTimesPlayed"));
        Assert.False(GameGlobals.isStarCollectedOnLevel);
    }

    [Fact]
    public void RestartingTheSameLevelCountsFailuresOnlyInStoryMode()
    {
        SceneManager.LoadScene("Tutorial_RollRight");
        Engine.Step();
        // Loading the same story level twice counts one failure, while in endless the counter
        // stays at 0.
        GameGlobals.LevelLoaded();
        GameGlobals.LevelLoaded();
        Assert.Equal(1, GameGlobals.failedLevelCounter);

        SceneManager.LoadScene("Endless_RollRight");
        Engine.Step();
        GameGlobals.LevelLoaded();
        GameGlobals.LevelLoaded();
        Assert.Equal(GameModes.endless, GameGlobals.gameMode);
        Assert.Equal(0, GameGlobals.failedLevelCounter);
    }

    [Fact]
    public void SplashSignsInKeepsTheGamerTagAndLoadsTheMenu()
    {
        Engine.signInUserName = "RollerOne";
        LoadScene("Intro");

        // The splash is still showing at 4.8 s and has moved to Menu by 5.2 s, with the signed-in
        // name saved as the player name.
        Run(4.8f);
        Assert.Equal("Intro", SceneManager.GetActiveScene().name);
        Run(0.4f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal("RollerOne", PlayerPrefs.GetString("PlayerName"));
        Assert.True(Social.localUser.authenticated);
    }
}
