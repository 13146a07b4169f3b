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

    /// <summary>
    /// A Player-tagged ball as a level holds it: body, collider, sprite, Rewired input for its player
    /// number, the skin animation and the bounce sounds. The wall check sees the Default layer.
    /// </summary>
    public static GameObject Ball(Vector3 position, int playerNumber = 0)
    {
        GameObject ball = new GameObject("Player " + playerNumber) { tag = "Player" };
        ball.transform.position = position;
        ball.AddComponent<Rigidbody2D>().mass = 4f;
        ball.AddComponent<CircleCollider2D>().radius = 0.25f;
        ball.AddComponent<SpriteRenderer>();
        PlayerInput input = ball.AddComponent<PlayerInput>();
        input.playerNumber = playerNumber;
        input.layerMaskWallCheck = 1 << 0;
        PlayerAnimation animation = ball.AddComponent<PlayerAnimation>();
        animation.regularSprite = Sprites("ball", 12);
        animation.regularDanger = Sprites("ballDanger", 12);
        BallBounceSFXHandler bounce = ball.AddComponent<BallBounceSFXHandler>();
        bounce.audioSourceBounce = new[] { Child<AudioSource>(ball, "Bounce 1"), Child<AudioSource>(ball, "Bounce 2") };
        return ball;
    }

    /// <summary>A solid block: a floor, a wall or a platform, with its sprite.</summary>
    public static GameObject Block(string name, Vector3 center, Vector2 size, string tag = "Untagged")
    {
        GameObject block = new GameObject(name) { tag = tag };
        block.transform.position = center;
        block.AddComponent<BoxCollider2D>().size = size;
        block.AddComponent<SpriteRenderer>();
        return block;
    }

    /// <summary>Blank placeholder sprites: the art is not part of the scripts.</summary>
    public static Sprite[] Sprites(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = new Sprite { name = name + i };
        }
        return sprites;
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
