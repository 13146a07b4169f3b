// Builds each scene's objects as the Unity scene holds them: the objects, their tags and the inspector
// fields the scripts read. Scenes are not part of the scripts, so this does the editor's part.
using UnityEngine;

public static class Scenes
{
    public static void Build(string sceneName)
    {
        switch (sceneName)
        {
            case "Intro":
                BuildIntro();
                break;
        }
    }

    /// <summary>SetupGame and IntroHandler on one object, with the NGUI camera below it.</summary>
    public static GameObject BuildIntro()
    {
        GameObject intro = new GameObject("Intro");
        intro.AddComponent<SetupGame>();
        IntroHandler introHandler = intro.AddComponent<IntroHandler>();
        introHandler.uiSpriteWinStore = Child<UISprite>(intro, "Win Store");
        introHandler.uiSpriteGooglePlayStore = Child<UISprite>(intro, "Google Play Store");
        introHandler.uiSpriteAppleStore = Child<UISprite>(intro, "Apple Store");
        UICamera uiCamera = Child<UICamera>(intro, "UI Camera");
        uiCamera.gameObject.AddComponent<Camera>();
        return intro;
    }

    /// <summary>A new child object carrying one component.</summary>
    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        child.layer = parent.layer;
        return child.AddComponent<T>();
    }
}
