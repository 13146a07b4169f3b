/*
 * Edits the pilot name and country flag shown in a UI panel. Start loads both from PlayerPrefs,
 * the next and previous handlers step through the sprite names in the flag sprite's atlas, and
 * OnSavePilotInfo writes both back and switches to the parent panel. UpdateFlag keeps the label
 * and sprite matched to country and falls back to "se" when the code has no sprite.
 */
using UnityEngine;

public class UpdateNameHandler : MonoBehaviour
{
    public UIPanel uiPanelParent;
    public UIPanel uiPanelThis;
    public UILabel pilotName;
    public UISprite uiSpriteFlag;
    public UILabel uiContryLabel;

    string country = string.Empty;
    int currentSelectedFlagIndex;
    BetterList<string> listFlags;

    // Use this for initialization
    void Start()
    {
        pilotName.text = PlayerPrefs.GetString("PlayerName");
        country = PlayerPrefs.GetString("CountryCode");
        // Lowered so it matches the atlas sprite names it is compared against.
        country = country.ToLower();

        listFlags = uiSpriteFlag.atlas.GetListOfSprites();
        currentSelectedFlagIndex = listFlags.IndexOf(country);

        UpdateFlag();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnNextFlag()
    {
        // Stepping stops at the last sprite instead of wrapping around.
        if (currentSelectedFlagIndex + 1 < listFlags.size)
        {
            currentSelectedFlagIndex++;
            country = listFlags[currentSelectedFlagIndex];
            UpdateFlag();
        }
    }

    public void OnPrevFlag()
    {
        // Stepping stops at the first sprite instead of wrapping around.
        if (currentSelectedFlagIndex <= 0)
        {
            return;
        }

        if (listFlags.size > currentSelectedFlagIndex - 1)
        {
            currentSelectedFlagIndex--;
            country = listFlags[currentSelectedFlagIndex];
            UpdateFlag();
        }
    }

    public void UpdateFlag()
    {
        uiContryLabel.text = country;
        // An empty or unknown code falls back to "se"; only in that case is the label upper-cased,
        // otherwise it shows the lower-case code.
        if (uiSpriteFlag.atlas.GetSprite(country) != null && country.Length > 0)
        {
            uiSpriteFlag.spriteName = country;
        }
        else
        {
            // Always set a valid flag
            country = "se";
            uiSpriteFlag.spriteName = "se";
            uiContryLabel.text = "SE";
        }
    }

    public void OnSavePilotInfo()
    {
        CGUtils.DebugLog("CountryCode: " + country);
        PlayerPrefs.SetString("PlayerName", pilotName.text);
        PlayerPrefs.SetString("CountryCode", country);

        // Save writes PlayerPrefs to disk right away instead of waiting for a normal quit.
        PlayerPrefs.Save();

        uiPanelParent.gameObject.SetActive(true);
        uiPanelThis.gameObject.SetActive(false);
    }
}
