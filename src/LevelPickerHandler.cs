/*
 * Drives one level-select button on the menu. levelIndex is zero-based into Levels.levelNames, and
 * the button hides itself when there is no such level. A level is unlocked when the previous
 * level's "_unlocked" pref is 1, and its star shows only if a "_star" key exists. A click passes
 * the index to MainMenu and starts the level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelPickerHandler : MonoBehaviour
{
    public int levelIndex;
    public MainMenu mainMenu;

    private UILabel uiLabelLevelNumber = null;
    public UISprite uiSpriteLevelLocked = null;
    public UI2DSprite uiSpriteStar = null;
    public string debug_levelName;

    private UIButton uiButton = null;

    private void Start()
    {
        uiButton = GetComponent<UIButton>();

        // With 10 level names, indexes 10 and up hide the button.
        if (levelIndex > Levels.levelNames.Length - 1)
        {
            gameObject.SetActive(false);
            return;
        }

        uiLabelLevelNumber = gameObject.GetComponentInChildren<UILabel>();
        // The index is shown 1-based, so index 0 is labelled "1".
        uiLabelLevelNumber.text = (levelIndex + 1).ToString();

        // For index 0 only the lock sprite is hidden; the label and the button keep their prefab
        // state.
        if (levelIndex == 0) // Always unlock first level
        {
            uiSpriteLevelLocked.gameObject.SetActive(false);
        }
        else
        {
            // Reads the previous level's key. A missing key returns 0, so the level stays locked
            // and the button is disabled.
            if (PlayerPrefs.GetInt(Levels.levelNames[levelIndex - 1] + "_unlocked") == 1)
            {
                uiLabelLevelNumber.gameObject.SetActive(true);
                uiSpriteLevelLocked.gameObject.SetActive(false);
                uiButton.isEnabled = true;
            }
            else
            {
                uiLabelLevelNumber.gameObject.SetActive(false);
                uiSpriteLevelLocked.gameObject.SetActive(true);
                uiButton.isEnabled = false;
            }
        }

        // Check for star
        if (!PlayerPrefs.HasKey(Levels.levelNames[levelIndex] + "_star"))
        {
            // Level has not been completed without dying
            uiSpriteStar.gameObject.SetActive(false);
        }

        debug_levelName = Levels.levelNames[levelIndex];
    }

    private void Update()
    {
    }

    public void OnClicked()
    {
        // Tell menu which level we have chosen before loading level
        mainMenu.levelIndex = levelIndex;
        mainMenu.OnStartLevelClicked();
    }
}
