/*
 * Checks the main menu's device- and platform-dependent behaviour: the pilot editor, controller
 * input through Rewired into UICamera, the console and desktop layouts, link buttons, screenshots
 * and store review. Each test adjusts Engine fields such as joystickNames, deviceType or platform,
 * or seeds PlayerPrefs, before calling OpenMenu, so the scene starts up with those values. It then
 * calls MainMenu handlers or feeds Rewired player input, and asserts on PlayerPrefs, panel
 * activity, cursor state, Application.openedURLs and raised events.
 */
using System.Collections.Generic;
using System.IO;
using Rewired;
using UnityEngine;
using Xunit;

public class MenuDeviceTests : GameTest
{
    /// <summary>
    /// Loads the Menu scene and advances one frame before looking up the MainMenu, so callers see
    /// the scene after its first update rather than straight after loading.
    /// </summary>
    MainMenu OpenMenu()
    {
        LoadScene("Menu");
        Engine.Step();
        return Object.FindObjectOfType<MainMenu>();
    }

    [Fact]
    public void PilotEditorStepsThroughFlagsAndSaves()
    {
        // The prefs are seeded before the scene loads so the pilot editor shows these values when
        // the settings panel opens.
        PlayerPrefs.SetString("PlayerName", "Ace");
        PlayerPrefs.SetString("CountryCode", "NO");
        MainMenu menu = OpenMenu();
        menu.OnOpenSettings();
        // The extra frame lets the settings panel come up before UpdateNameHandler is looked up.
        Engine.Step();
        UpdateNameHandler pilot = Object.FindObjectOfType<UpdateNameHandler>();
        Assert.Equal("Ace", pilot.pilotName.text);
        // The stored code "NO" is shown as the lower-case sprite name "no".
        Assert.Equal("no", pilot.uiSpriteFlag.spriteName);

        // Traces the flag order: one step forward from "no" gives "se", two more give "us", and
        // one step back returns to "se", which the country label then shows.
        pilot.OnNextFlag();
        Assert.Equal("se", pilot.uiSpriteFlag.spriteName);
        pilot.OnNextFlag();
        pilot.OnNextFlag();
        Assert.Equal("us", pilot.uiSpriteFlag.spriteName);
        pilot.OnPrevFlag();
        Assert.Equal("se", pilot.uiContryLabel.text);

        // The name is written straight into the label. Saving stores that text and the flag
        // currently shown, then hides the editor's panel.
        pilot.pilotName.text = "Bea";
        pilot.OnSavePilotInfo();
        Assert.Equal("Bea", PlayerPrefs.GetString("PlayerName"));
        Assert.Equal("se", PlayerPrefs.GetString("CountryCode"));
        Assert.False(pilot.uiPanelThis.gameObject.activeSelf);
    }

    [Fact]
    public void ACountryWithNoFlagFallsBackToSweden()
    {
        // The code "zz" has no matching flag, so the editor falls back to Sweden: lower-case for
        // the sprite name, upper-case for the label.
        PlayerPrefs.SetString("CountryCode", "zz");
        MainMenu menu = OpenMenu();
        menu.OnOpenSettings();
        Engine.Step();
        UpdateNameHandler pilot = Object.FindObjectOfType<UpdateNameHandler>();
        Assert.Equal("se", pilot.uiSpriteFlag.spriteName);
        Assert.Equal("SE", pilot.uiContryLabel.text);
    }

    [Fact]
    public void ControllerInputReachesNguiThroughRewired()
    {
        // A joystick name is set before the menu loads, so the menu starts as if a pad is
        // attached. DisableOnNotXbox objects stay in the scene and DisableOnXboxOne objects are
        // removed.
        Engine.joystickNames = new[] { "Pad" };
        OpenMenu();
        Player player = ReInput.players.GetPlayer(0);
        Assert.NotNull(GameObject.FindObjectOfType<DisableOnNotXbox>());
        Assert.Null(GameObject.FindObjectOfType<DisableOnXboxOne>());

        // Holding MenuSelect maps to JoystickButton0. Key-down is true only on the first frame,
        // GetKey stays true while the button is held, and key-up fires on the frame after release.
        // Escape is not triggered.
        player.SetButton("MenuSelect", true);
        Engine.Step();
        Assert.True(UICamera.GetKeyDown(KeyCode.JoystickButton0));
        Assert.True(UICamera.GetKey(KeyCode.JoystickButton0));
        Assert.False(UICamera.GetKeyDown(KeyCode.Escape));
        Engine.Step();
        Assert.False(UICamera.GetKeyDown(KeyCode.JoystickButton0));
        player.SetButton("MenuSelect", false);
        Engine.Step();
        Assert.True(UICamera.GetKeyUp(KeyCode.JoystickButton0));

        // Axis values come back reshaped. A Horizontal input of 0.1 reads as 0.7, and a Vertical
        // input of -0.5 reads as -1.
        player.SetAxis("Horizontal", 0.1f);
        Assert.Equal(0.7f, UICamera.GetAxis("Horizontal"), 3);
        player.SetAxis("Vertical", -0.5f);
        Assert.Equal(-1f, UICamera.GetAxis("Vertical"));

        // While the name input is active, axes read zero and a fresh MenuSelect press gives no
        // key-down.
        GameGlobals.isPlayerNameInputActive = true;
        Assert.Equal(0f, UICamera.GetAxis("Horizontal"));
        player.SetButton("MenuSelect", true);
        Engine.Step();
        GameGlobals.isPlayerNameInputActive = true;
        Assert.False(UICamera.GetKeyDown(KeyCode.JoystickButton0));
    }

    [Fact]
    public void ConsoleHidesTheMouseAndKeepsPadOnlyObjects()
    {
        // The device type must be set before GameGlobals.Setup, which is where isConsole gets its
        // value.
        Engine.deviceType = DeviceType.Console;
        // The splash scene ran the one-time setup before the menu.
        GameGlobals.Setup();
        MainMenu menu = OpenMenu();
        // On a console the UICamera stops using the mouse, the cursor is locked and hidden, and
        // the desktop scroll-sensitivity object is removed.
        Assert.True(GameGlobals.isConsole);
        Assert.False(menu.GetComponentInChildren<UICamera>().useMouse);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
        Assert.NotNull(GameObject.FindObjectOfType<DisableOnNotXbox>());
        Assert.Null(GameObject.FindObjectOfType<DisableOnXboxOne>());
        Assert.Null(GameObject.FindObjectOfType<SetScrollSensitivityDesktop>());
    }

    [Fact]
    public void DesktopMenuStartsOnTheMainPanelWithSlowerScrolling()
    {
        // The desktop default is the opposite device set from the console test, with the main
        // panel active and a scroll wheel factor of 0.5.
        MainMenu menu = OpenMenu();
        Assert.Null(GameObject.FindObjectOfType<DisableOnNotXbox>());
        Assert.NotNull(GameObject.FindObjectOfType<DisableOnXboxOne>());
        Assert.Null(GameObject.FindObjectOfType<XboxOneMainMenuGUIManager>());
        Assert.True(menu.uiPanelMain.gameObject.activeSelf);
        Assert.Equal(0.5f, GameObject.FindObjectOfType<SetScrollSensitivityDesktop>().GetComponent<UIScrollView>().scrollWheelFactor);
    }

    [Fact]
    public void LinksOpenTheirAddressesAndPowerOffQuits()
    {
        MainMenu menu = OpenMenu();
        // Together the seven link handlers add seven URLs. The last one, from OnPlayOnXboxOne,
        // ends in a cid query made from the game name and the LinuxPlayer platform.
        menu.OnTwitter();
        menu.OnFaceBook();
        menu.OnChatWithDev();
        menu.OnNewsletterSubscribe();
        menu.OnVisitWebsite();
        menu.OnNewsletterNewLevelsClicked();
        menu.OnPlayOnXboxOne();
        Assert.Equal(7, Application.openedURLs.Count);
        Assert.Contains("https://twitter.com/example_dev", Application.openedURLs);
        Assert.EndsWith("?cid=" + GameGlobals.gameName + "_LinuxPlayer", Application.openedURLs[6]);

        // Power-off only requests a quit through the engine; the test does not wait for a
        // shutdown.
        menu.OnPowerOffButton();
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void ScreenshotKeyInTheWindowsEditorAndLastDeathBackground()
    {
        // The screenshot key is only honoured on the Windows editor platform, so the platform is
        // set before the component is created. One K press writes a single png into the
        // screenshots folder under dataPath.
        Engine.platform = RuntimePlatform.WindowsEditor;
        new GameObject("Screenshot").AddComponent<TakeScreenshot>();
        Engine.SetKey(KeyCode.K, true);
        Engine.Step();
        string[] shots = Directory.GetFiles(Path.Combine(Application.dataPath, "screenshots"), "*.png");
        Assert.Single(shots);

        MainMenu menu = OpenMenu();
        // A fresh menu has no last-death background until a death has happened.
        Assert.Null(menu.ui2DSpriteBackgroundScreenshot.sprite2D);
        // A Death-tagged spike block is placed one unit right of the start. The ball is pushed
        // right into it for one second, then released, and play runs for three more seconds.
        // Returning to the menu then shows a 1920x1080 capture as the background.
        Levels.LoadLevel(0);
        Run(0.5f);
        Scenes.Block("Spikes", new Vector3(1, 0.25f, 0), new Vector2(0.5f, 0.5f), "Death");
        ReInput.players.GetPlayer(0).SetAxis("Horizontal", 1);
        Run(1f);
        ReInput.players.GetPlayer(0).SetAxis("Horizontal", 0);
        Run(3f);
        Object.FindObjectOfType<InGameGuiHandler>().OnMainMenuClicked();
        Run(0.1f);
        Texture2D lastDeath = Object.FindObjectOfType<MainMenu>().ui2DSpriteBackgroundScreenshot.sprite2D.texture;
        Assert.Equal(1920, lastDeath.width);
        Assert.Equal(1080, lastDeath.height);
    }

    [Fact]
    public void ReviewAndUpdateTellThePlatformAndOpenTheStorePage()
    {
        // Event names are collected in the order they are raised, so the final assertion also
        // checks their order.
        List<string> raised = new List<string>();
        OSCommunication.RequestReview += (s, e) => raised.Add("RequestReview");
        OSCommunication.RequestUpdate += (s, e) => raised.Add("RequestUpdate");
        MainMenu menu = OpenMenu();
        // On the default platform the review handler only opens the review panel and raises
        // nothing.
        menu.OnOpenReviewPanel();
        Assert.True(menu.uiPanelReviewPanel.gameObject.activeSelf);
        Assert.Empty(raised);

        // On WSAPlayerX86 the same call closes the panel and opens the store page built from the
        // game name, instead of showing the panel.
        Engine.platform = RuntimePlatform.WSAPlayerX86;
        menu.OnOpenReviewPanel();
        Assert.False(menu.uiPanelReviewPanel.gameObject.activeSelf);
        Assert.Equal(new[] { "market://details?id=com.studio.example." + GameGlobals.gameName }, Application.openedURLs);

        // By the end both events have fired, review before update. OnUpdate adds a second URL and
        // returns to the main panel.
        menu.OnUpdate();
        Assert.Equal(new[] { "RequestReview", "RequestUpdate" }, raised);
        Assert.Equal(2, Application.openedURLs.Count);
        Assert.True(menu.uiPanelMain.gameObject.activeSelf);
    }
}
