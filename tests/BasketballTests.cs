/*
 * Plays basketball matches started from the main menu and checks scoring, the match clock, the
 * scoreboard, the moving hoop and the best score sent to the leaderboard service. StartMatch picks
 * the mode and player count through MainMenu handlers and stores the scene's hoop in a field. Pass
 * and Basket use that field to place the ball on the hoop's detector children. Basket meets
 * GoalDetector and then GoalBottomDetector, the order that scores.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BasketballTests : GameTest
{
    /// <summary>
    /// Set by StartMatch, and Pass and Basket read it, so those two need a started match.
    /// </summary>
    GameObject hoop;

    /// <summary>Menu (touched, so the touch buttons show), basketball, then the number of players.</summary>
    GameObject StartMatch(int players)
    {
        LoadMenuByTouch();
        MainMenu menu = Object.FindObjectOfType<MainMenu>();
        menu.OnBasketballSelected();
        // Index players - 1 picks the handler, so only 1 to 4 are valid. For example, 2 calls
        // OnStart2Player.
        new System.Action[] { menu.OnStart1Player, menu.OnStart2Player, menu.OnStart3Player, menu.OnStart4Player }[players - 1]();
        Engine.Step();
        Engine.Step();
        Engine.Step();
        hoop = GameObject.Find("Hoop");
        // Returns the ball whose playerNumber is players - 1. Single throws if none or more than
        // one match.
        return GameObject.FindGameObjectsWithTag("Player").Single(p => p.GetComponent<PlayerInput>().playerNumber == players - 1);
    }

    void Pass(GameObject ball, string detector)
    {
        // Stopping the ball before moving it keeps it on the detector for both of the following
        // steps.
        ball.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        ball.transform.position = hoop.transform.Find(detector).position;
        Engine.Step();
        Engine.Step();
    }

    void Basket(GameObject ball)
    {
        Pass(ball, "GoalDetector");
        Pass(ball, "GoalBottomDetector");
    }

    [Fact]
    public void TwoPlayerMatchScoresCountsDownAndEndsOnTheBoard()
    {
        // This id becomes the key of the player's entry on the board checked at the end.
        PlayerPrefs.SetString("playerUniqueID", "me-id");
        GameServer.GameService s = StartService();
        GameObject ball = StartMatch(2);
        InGameGuiHandler gui = GameObject.FindGameObjectWithTag("UIRoot").GetComponent<InGameGuiHandler>();
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Player").Length);
        Assert.Equal("3:00", gui.uiLabelEndlessTimer.text);
        Assert.Equal(GameState.countdown, GameGlobals.gameState);
        Assert.True(gui.uiPanelScoreboard.gameObject.activeSelf);
        Assert.Equal(CGUtils.GetPlayerColor(1), ball.GetComponent<PlayerSetBGColor>().spriteRendererBG.color);

        Touch(gui.uiButtonRight);
        Run(1f);
        // The ball can move during the countdown and ends near x = -2.
        Assert.Equal(-2f, ball.transform.position.x, 1);
        Engine.touches.Clear();
        // Clearing the touch and running 2.1 s more ends the countdown, about three seconds in
        // all.
        Run(2.1f);
        Assert.Equal(GameState.running, GameGlobals.gameState);
        Basket(ball);
        // A clean basket is worth 3, and it shows on the Score Player 2 label because player
        // number 1 is the second player.
        Assert.Equal(3, ball.GetComponent<PlayerCheckGoal>().GetPlayerScore());
        Assert.Equal("3", GameObject.Find("Score Player 2").GetComponent<UILabel>().text);
        // The +3 popup takes the scorer's colour and is hidden again after about a second.
        UILabel info = gui.uiPanelInGame.GetComponentsInChildren<UILabel>().Single(l => l.text == "+3");
        Assert.Equal(CGUtils.GetPlayerColor(1), info.color);
        Run(1.1f);
        Assert.False(info.gameObject.activeSelf);

        // The clock started at 3:00. About a minute later it reads 1:5x, and after the rest of the
        // time the match ends with the score saved and shown.
        Run(60f);
        Assert.StartsWith("1:5", gui.uiLabelEndlessTimer.text);
        Run(120f);
        Assert.Equal(GameState.levelCompleted, GameGlobals.gameState);
        Assert.Equal(3, GameGlobals.playerScore);
        Assert.Equal("Score 3", gui.uiLabelGameOverTime.text);
        Assert.Equal(3, PlayerPrefs.GetInt("bestScore_Sports_Basketball_v1"));
        Assert.Equal(CGUtils.GetGameOverMessageBasketball(3), gui.uiLabelGameOverTotalTime.text);
        // One more step lets the score reach the service, on a board named from gameName and the
        // mode suffix.
        Engine.Step();
        Assert.Equal(3, s.boards[GameGlobals.gameName + "_Sports_Basketball_v1"]["me-id"].points);
    }

    [Fact]
    public void RimTouchGivesTwoAndBottomFirstOrTooSoonGivesNothing()
    {
        GameObject ball = StartMatch(1);
        Run(3.1f);
        PlayerCheckGoal goal = ball.GetComponent<PlayerCheckGoal>();
        // Passing the bottom detector before the top one must score nothing.
        Pass(ball, "GoalBottomDetector");
        Pass(ball, "GoalDetector");
        Assert.Equal(0, goal.GetPlayerScore());

        // Touching the rim first makes the next basket worth 2.
        Pass(ball, "Rim");
        Basket(ball);
        Assert.Equal(2, goal.GetPlayerScore());
        // A basket right after another scores nothing, and after 2 s a clean one adds 3, for 5 in
        // all.
        Basket(ball);
        Assert.Equal(2, goal.GetPlayerScore());
        Run(2f);
        Basket(ball);
        Assert.Equal(5, goal.GetPlayerScore());
    }

    [Fact]
    public void HoopMovesEvery15SecondsAndFlashesBeforeIt()
    {
        StartMatch(1);
        SportsMoveBasketballHoop mover = hoop.GetComponent<SportsMoveBasketballHoop>();
        Vector3[] spots = mover.hoopPositions.Select(t => t.position).ToArray();
        Assert.Contains(hoop.transform.position, spots);
        Run(12f);
        // At 12 s the backboard is already fading before the move at 15 s.
        Assert.True(mover.spriteRendererBackboard.color.a < 0.99f);
        int moves = 0;
        Vector3 last = hoop.transform.position;
        // Over six 15-second windows the hoop must always be on an allowed spot, and it must
        // change spot at least twice.
        for (int i = 0; i < 6; i++)
        {
            Run(15f);
            if (hoop.transform.position != last) moves++;
            last = hoop.transform.position;
            Assert.Contains(last, spots);
        }
        Assert.True(moves >= 2);
    }

    [Fact]
    public void PlayerColourStaysOutOfStoryLevels()
    {
        SceneManager.LoadScene(Levels.levelNames[0]);
        Engine.Step();
        GameGlobals.LevelLoaded();
        GameObject ball = Scenes.Ball(Vector3.zero);
        ball.AddComponent<PlayerSetBGColor>();
        Engine.Step();
        Engine.Step();
        // In the first story level the colour component removes itself within two steps.
        Assert.Null(ball.GetComponent<PlayerSetBGColor>());
        // 59.9 s is truncated to 0:59, not rounded up to 1:00.
        Assert.Equal("0:59", CGUtils.CovertSecondsToTimeInMinutesSeconds(59.9f));
    }
}
