/*
 * Drives the ball through simulated input, touches and physics time, and checks how it rolls,
 * jumps, wall-jumps, swaps sprites inside death triggers, plays bounce sounds and sizes itself in
 * the menu. Each test builds its floor or walls with Scenes helpers, advances time with Run and
 * then asserts on position, velocity or component state. Axis and button values set on the Rewired
 * player are set and cleared explicitly within each test.
 */
using Rewired;
using UnityEngine;
using Xunit;

public class BallControlTests : GameTest
{
    readonly Player player = ReInput.players.GetPlayer(0);

    GameObject BallOnFloor()
    {
        // The floor's top sits at y = 0 (centre -0.5, half height 0.5), and 0.6 s lets the ball
        // settle, which gives the resting height of 0.2 to 0.3 that later checks use.
        Scenes.Block("Floor", new Vector3(0, -0.5f, 0), new Vector2(40, 1));
        GameObject ball = Scenes.Ball(new Vector3(0, 0.25f, 0));
        Run(0.6f);
        return ball;
    }

    [Fact]
    public void BallRollsRightAndJumpsOffTheFloor()
    {
        GameObject ball = BallOnFloor();
        // No input has been given yet, so the first-input flag must still be clear.
        Assert.False(GameGlobals.isInitalInputPressed);

        player.SetAxis("Horizontal", 1);
        Run(1f);
        Assert.True(ball.transform.position.x > 1f);
        Assert.True(GameGlobals.isInitalInputPressed);
        Assert.InRange(ball.transform.position.y, 0.2f, 0.3f);

        player.SetButton("Jump", true);
        Run(0.2f);
        Assert.True(ball.transform.position.y > 0.8f);
        // Holding Jump for two more seconds must not jump again, so the ball is back at resting
        // height.
        Run(2f);
        Assert.InRange(ball.transform.position.y, 0.2f, 0.3f);
        // Releasing and pressing Jump again re-arms it, so the second press lifts the ball once
        // more.
        player.SetButton("Jump", false);
        Run(0.05f);
        player.SetButton("Jump", true);
        Run(0.2f);
        Assert.True(ball.transform.position.y > 0.8f);
    }

    [Fact]
    public void NoJumpWhileTheLevelIsNotRunning()
    {
        GameObject ball = BallOnFloor();
        GameGlobals.gameState = GameState.levelCompleted;

        player.SetButton("Jump", true);
        Run(0.3f);
        Assert.InRange(ball.transform.position.y, 0.2f, 0.3f);
    }

    [Fact]
    public void WallJumpPushesAwayFromTheWall()
    {
        Scenes.Block("Left wall", new Vector3(-0.5f, 5, 0), new Vector2(1, 20));
        GameObject ball = Scenes.Ball(new Vector3(0.25f, 5, 0));
        // The wall's right face is at x = 0 (centre -0.5, width 1), so the ball at x = 0.25
        // touches it, and gravity off keeps it there.
        ball.GetComponent<Rigidbody2D>().gravityScale = 0;
        Run(0.6f);

        player.SetButton("Jump", true);
        Run(0.1f);
        Rigidbody2D body = ball.GetComponent<Rigidbody2D>();
        // Positive x and y mean the jump went up and away from the wall on the left.
        Assert.True(body.velocity.x > 1f);
        Assert.True(body.velocity.y > 1f);
    }

    [Fact]
    public void TouchButtonsOfTheLevelRollAndJump()
    {
        LoadMenuByTouch();
        Levels.LoadLevel(0);
        Run(0.6f);
        InGameGuiHandler gui = Object.FindObjectOfType<InGameGuiHandler>();
        GameObject ball = GameObject.FindGameObjectWithTag("Player");

        // Touch holds a stationary touch until it is cleared, and the Jump touch replaces this one
        // because Touch clears the list first.
        Touch(gui.uiButtonRight);
        Run(0.5f);
        Assert.True(ball.transform.position.x > 0.5f);
        Touch(gui.uiButtonJump);
        Run(0.2f);
        Assert.True(ball.transform.position.y > 0.8f);
    }

    [Fact]
    public void DangerSpriteShowsOnlyInsideADeathTrigger()
    {
        // The skin id must be saved before the ball is built, and id 2 gives sprite names ending
        // in 2.
        PlayerPrefs.SetInt("playerSkinID", 2);
        GameObject ball = BallOnFloor();
        SpriteRenderer sprite = ball.GetComponent<SpriteRenderer>();
        Assert.Equal("ball2", sprite.sprite.name);

        // The 2x2 Death trigger is centred on the ball, so it overlaps the ball at once, and
        // destroying it must bring the normal sprite back.
        GameObject death = Scenes.Block("Spikes", new Vector3(0, 0.25f, 0), new Vector2(2, 2), "Death");
        death.GetComponent<BoxCollider2D>().isTrigger = true;
        Run(0.1f);
        Assert.Equal("ballDanger2", sprite.sprite.name);

        Object.Destroy(death);
        Run(0.1f);
        Assert.Equal("ball2", sprite.sprite.name);
    }

    [Fact]
    public void BounceSoundVolumeFollowsTheImpactSpeed()
    {
        Scenes.Block("Floor", new Vector3(0, -0.5f, 0), new Vector2(40, 1));
        // Built by hand with only a body, a collider of radius 0.25, the bounce handler and one
        // audio source, and with gravity off nothing moves until the velocity is set.
        GameObject ball = new GameObject("Ball");
        ball.transform.position = new Vector3(0, 0.3f, 0);
        Rigidbody2D body = ball.AddComponent<Rigidbody2D>();
        body.gravityScale = 0;
        ball.AddComponent<CircleCollider2D>().radius = 0.25f;
        BallBounceSFXHandler bounce = ball.AddComponent<BallBounceSFXHandler>();
        AudioSource source = ball.AddComponent<AudioSource>();
        bounce.audioSourceBounce = new[] { source };
        Run(1.1f);

        // The ball's bottom is 0.05 above the floor top (0.3 minus 0.25), so a speed of 4 downward
        // hits within 0.1 s and gives volume 0.4.
        body.velocity = new Vector2(0, -4);
        Run(0.1f);
        Assert.True(source.isPlaying);
        Assert.Equal(0.4f, source.volume, 3);
        Assert.InRange(source.pitch, 0.8f, 0.9f);
    }

    [Fact]
    public void MenuBallIsLargerAndKinematicOnlyInTheMenu()
    {
        // The scene is loaded directly rather than through LoadScene, so Scenes.Build is not
        // hooked.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        Engine.Step();
        GameObject menuBall = Scenes.Ball(Vector3.zero);
        menuBall.AddComponent<PlayerSetSizeForMenu>();
        Engine.Step();
        Assert.Equal(1.5f, menuBall.transform.localScale.x);
        Assert.True(menuBall.GetComponent<Rigidbody2D>().isKinematic);
    }
}
