/*
 * Awake hides the forced sign-in panel, shows the main panel and then removes this component, so
 * nothing of it remains after Awake.
 */
using UnityEngine;

public class XboxOneMainMenuGUIManager : MonoBehaviour 
{
    #region VARIABLES
    [Header("Sign In")]
    public UIPanel uiPanelXboxForcedSignInPanel;

    public UIPanel uiPanelMain;	

	public UILabel uiLabelSignInText;
    public UILabel uiLabelVersion;

    private bool isSignInProcessStarted = false;
    private bool errorOccured = false;
    private string lastErrorMessage = string.Empty;

    #endregion

    // Use this for initialization
    public void Awake () 
    {
        CGUtils.DebugLog("UNITY_WSA not defined, destroing XboxOneMainMenuGUIManager");
        uiPanelXboxForcedSignInPanel.gameObject.SetActive(false);
        uiPanelMain.gameObject.SetActive(true);
        Destroy(this);
    }
}
