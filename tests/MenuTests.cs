/*
 * Covers main-menu navigation, the audio toggle, player names, star-based skin unlocking, the
 * level picker and game-mode starts. OpenMenu stores the MainMenu in the menu field, which Panels
 * and OnlyActivePanel read, so every test calls it first. OnlyActivePanel uses Single over nine
 * panels, so each navigation assertion also proves the other eight are hidden. Back presses Escape
 * for one frame and then releases it.
 */
using System.IO;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Assigned by OpenMenu. Until then Panels and OnlyActivePanel would dereference null.
    /// </summary>
    MainMenu menu;

    MainMenu OpenMenu()
    {
        LoadScene("Menu");
        Engine.Step();
        return menu = Object.FindObjectOfType<MainMenu>();
    }

    /// <summary>
    /// A new array is built on each read, so it reflects whichever panel objects the current menu
    /// holds.
    /// </summary>
    UIPanel[] Panels => new[] { menu.uiPanelMain, menu.uiPanelSettings, menu.uiPanelSelectLevel, menu.uiPanelSelectGameMode,
        menu.uiPanelNumberOfPlayers, menu.uiPanelMoreGamesXbox, menu.uiPanelReviewPanel, menu.uiPanelMainStorePanel, menu.uiPanelSetPlayerName };

    /// <summary>
    /// Single throws if no panel is active or if more than one is, and either case fails the test.
    /// </summary>
    UIPanel OnlyActivePanel() => Panels.Single(p => p.gameObject.activeSelf);

    /// <summary>
    /// Escape is released after the frame so that the next Back starts a new key-down instead of
    /// continuing a held key.
    /// </summary>
    void Back()
    {
        Engine.SetKey(KeyCode.Escape, true);
        Engine.Step();
        Engine.SetKey(KeyCode.Escape, false);
    }

    [Fact]
    public void MenuPanelsSoundVersionAndName()
    {
        OpenMenu();
        Assert.Equal("v1.3.4", menu.uiLabelVersion.text);
        Assert.Equal(menu.uiPanelMain, OnlyActivePanel());
        Assert.True(menu.playerBall.activeSelf);

        menu.OnOpenSettings();
        Assert.Equal(menu.uiPanelSettings, OnlyActivePanel());
        // Turning sound off changes the label, sets AudioListener volume to 0 and stores AudioOff
        // as 1. A second click restores the label and a volume of 1.
        menu.OnAudioClicked();
        Assert.Equal("SOUND: OFF", menu.uiLabelAudioState.text);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(1, PlayerPrefs.GetInt("AudioOff"));
        menu.OnAudioClicked();
        Assert.Equal("SOUND: ON", menu.uiLabelAudioState.text);
        Assert.Equal(1f, AudioListener.volume);

        // The name panel replaces settings, and saving returns to settings rather than to the main
        // panel.
        menu.OnChangePlayerNameClicked();
        Assert.Equal(menu.uiPanelSetPlayerName, OnlyActivePanel());
        menu.uiInputPlayerName.value = "Ace";
        menu.OnSaveName();
        Assert.Equal("Ace", PlayerPrefs.GetString("PlayerName"));
        Assert.Equal(menu.uiPanelSettings, OnlyActivePanel());

        Back();
        Assert.Equal(menu.uiPanelMain, OnlyActivePanel());
    }

    [Fact]
    public void BackKeyFollowsThePanelOrder()
    {
        OpenMenu();
        // Back walks level select, then game-mode select, then main.
        menu.OnOpenLevelSelect();
        Back();
        Assert.Equal(menu.uiPanelSelectGameMode, OnlyActivePanel());
        Back();
        Assert.Equal(menu.uiPanelMain, OnlyActivePanel());

        // The basketball choice opens the player-count panel. Holding Fire2 for one frame also
        // goes back, this time to game-mode select.
        menu.OnBasketballSelected();
        Engine.SetButton("Fire2", true);
        Engine.Step();
        Assert.Equal(menu.uiPanelSelectGameMode, OnlyActivePanel());

        menu.OnOpenLevelSelect();
        // Holding B for 0.05 s goes back from level select as well.
        Engine.SetKey(KeyCode.B, true);
        Run(0.05f);
        Assert.Equal(menu.uiPanelSelectGameMode, OnlyActivePanel());
    }

    [Fact]
    public void AnEmptyOrDefaultNameGetsARandomOne()
    {
        OpenMenu();
        menu.OnChangePlayerNameClicked();
        // The placeholder text and an empty string are both replaced by a generated, non-empty
        // name.
        menu.uiInputPlayerName.value = "Enter nickname";
        menu.OnSaveName();
        string name = PlayerPrefs.GetString("PlayerName");
        Assert.NotEqual("Enter nickname", name);
        Assert.NotEmpty(name);

        menu.uiInputPlayerName.value = string.Empty;
        menu.OnSaveName();
        Assert.NotEmpty(PlayerPrefs.GetString("PlayerName"));
    }

    [Fact]
    public void ComingBackFromAStoryLevelOpensTheLevelSelect()
    {
        // The flag is read once on opening: the menu goes straight to level select and clears the
        // flag, so the next opening starts on the main panel.
        GameGlobals.isBackFromPlaying = true;
        OpenMenu();
        Assert.Equal(menu.uiPanelSelectLevel, OnlyActivePanel());
        Assert.False(GameGlobals.isBackFromPlaying);
    }

    [Fact]
    public void SkinsWrapAndUnlockWithStars()
    {
        OpenMenu();
        SpriteRenderer ballSprite = menu.playerBall.GetComponent<SpriteRenderer>();
        // Starting from skin 0, one step forward shows ball1, which needs 3 stars. With no stars
        // the saved skin stays 0, and the lock overlay appears after a frame.
        Assert.Equal(1.5f, menu.playerBall.transform.localScale.x);

        menu.OnNextPlayerSkin();
        Assert.Equal("ball1", ballSprite.sprite.name);
        Assert.Equal("3X", menu.uiLabelStarsRequried.text);
        Assert.Equal(0, PlayerPrefs.GetInt("playerSkinID"));
        Engine.Step();
        Assert.True(menu.lockedContainer.gameObject.activeSelf);

        // Two steps back from ball1 pass skin 0 and wrap to the last skin, ball11.
        menu.OnPrevPlayerSkin();
        menu.OnPrevPlayerSkin();
        Assert.Equal("ball11", ballSprite.sprite.name);

        // Starring the first three levels meets ball1's requirement. Two steps forward from ball11
        // wrap to 0 and then 1, and this time 1 is saved.
        for (int i = 0; i < 3; i++)
        {
            PlayerPrefs.SetInt(Levels.levelNames[i] + "_star", 1);
        }
        menu.OnNextPlayerSkin();
        menu.OnNextPlayerSkin();
        Assert.Equal(1, PlayerPrefs.GetInt("playerSkinID"));
        Engine.Step();
        Assert.False(menu.lockedContainer.gameObject.activeSelf);
    }

    [Fact]
    public void EachSkinUnlocksAtItsStarCount()
    {
        OpenMenu();
        // Required stars per skin index. For each skin the test first stars one level fewer than
        // needed, then exactly enough.
        int[] starsNeeded = { 0, 3, 6, 9, 11, 13, 14, 15, 18, 25, 30, 35 };
        for (int skin = 1; skin < starsNeeded.Length; skin++)
        {
            foreach (bool enough in new[] { false, true })
            {
                for (int i = 0; i < Levels.levelNames.Length; i++)
                {
                    PlayerPrefs.DeleteKey(Levels.levelNames[i] + "_star");
                    // Stars are given to the first N levels. For skin 4, which needs 11, the short
                    // round stars levels 0 to 9 (10 stars) and the full round stars levels 0 to
                    // 10.
                    if (i < starsNeeded[skin] - (enough ? 0 : 1)) PlayerPrefs.SetInt(Levels.levelNames[i] + "_star", 1);
                }
                // Each round starts from a saved skin of 0 and steps forward skin times. Without
                // enough stars the label shows the required count and the saved id differs from
                // skin.
                PlayerPrefs.SetInt("playerSkinID", 0);
                for (int i = 0; i < skin; i++) menu.OnNextPlayerSkin();
                if (enough)
                {
                    Assert.Equal(skin, PlayerPrefs.GetInt("playerSkinID"));
                }
                else
                {
                    Assert.NotEqual(skin, PlayerPrefs.GetInt("playerSkinID"));
                    Assert.Equal(starsNeeded[skin] + "X", menu.uiLabelStarsRequried.text);
                }
                // Stepping back the same number of times returns the view to skin 0 for the next
                // round.
                for (int i = 0; i < skin; i++) menu.OnPrevPlayerSkin();
            }
        }
    }

    [Fact]
    public void LevelButtonsShowLocksStarsAndStartTheirLevel()
    {
        // Only the first level is marked unlocked and starred before the menu opens.
        PlayerPrefs.SetInt("Tutorial_RollRight_unlocked", 1);
        PlayerPrefs.SetInt("Tutorial_RollRight_star", 1);
        OpenMenu();
        menu.OnOpenLevelSelect();
        Engine.Step();
        LevelPickerHandler[] pickers = menu.uiPanelSelectLevel.GetComponentsInChildren<LevelPickerHandler>(true);
        // Picker labels are 1-based. The first picker shows its star, the second is enabled and
        // unlocked but unstarred, and the third is locked and disabled.
        LevelPickerHandler first = pickers[0], second = pickers[1], third = pickers[2];
        Assert.Equal("1", first.GetComponentInChildren<UILabel>().text);
        Assert.True(first.uiSpriteStar.gameObject.activeSelf);
        Assert.False(second.uiSpriteLevelLocked.gameObject.activeSelf);
        Assert.True(second.GetComponent<UIButton>().isEnabled);
        Assert.False(second.uiSpriteStar.gameObject.activeSelf);
        Assert.True(third.uiSpriteLevelLocked.gameObject.activeSelf);
        Assert.False(third.GetComponent<UIButton>().isEnabled);
        // The picker at index levelNames.Length is hidden, so pickers beyond the level list are
        // not shown.
        Assert.False(pickers[Levels.levelNames.Length].gameObject.activeSelf);

        // Clicking shows the loading label and starts a fade. At 1.9 s the Menu scene is still
        // active with the fade unfinished; by 2.1 s the second level's scene is loaded and
        // levelIndex is 1.
        second.OnClicked();
        Assert.True(menu.uiLabelLoading.gameObject.activeSelf);
        Run(1.9f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.True(menu.tweenAlphaFadeOut.tweenFactor < 1f);
        Run(0.2f);
        Assert.Equal("Tutorial_RollLeft", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Levels.levelIndex);
    }

    [Theory]
    [InlineData("endless", 1, "Endless_RollRight")]
    [InlineData("survivor", 2, "SurvivorFallingPlatforms")]
    [InlineData("basketball", 3, "Sports_Basketball")]
    public void GameModesStartTheirSceneWithTheChosenPlayers(string choice, int players, string scene)
    {
        // Endless starts at once with one player. Survivor and basketball first show the
        // player-count panel, then start with two or three players. After 0.1 s the expected scene
        // is active with that many Player-tagged objects.
        OpenMenu();
        if (choice == "endless")
        {
            menu.OnStartEndless();
        }
        else
        {
            if (choice == "survivor") menu.OnSurivorSelected();
            else menu.OnBasketballSelected();
            Assert.Equal(menu.uiPanelNumberOfPlayers, OnlyActivePanel());
            if (players == 2) menu.OnStart2Player();
            else menu.OnStart3Player();
        }
        Run(0.1f);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        Assert.Equal(players, GameObject.FindGameObjectsWithTag("Player").Length);
    }
}
