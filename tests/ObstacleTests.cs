/*
 * Builds each obstacle, mover and camera helper from bare GameObjects in an empty world and
 * advances the simulation with Run, Engine.Run or Engine.Step. Assertions check positions,
 * velocities, colours, gravity or component flags at chosen elapsed times. Body, Pad and Touch are
 * shared builders: Body makes a falling circle that can be tagged, Pad makes a wide block carrying
 * the component under test, and Touch re-triggers a contact. Several tests first run just past one
 * second before the first contact, and timed assertions add up the preceding Run calls.
 */
using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine;
using Xunit;

public class ObstacleTests : GameTest
{
    /// <summary>
    /// A dynamic Rigidbody2D with default gravity and a 0.25-radius circle. The tag lets the AI and
    /// camera tests mark it as the player.
    /// </summary>
    static GameObject Body(Vector3 position, string tag = "Untagged")
    {
        GameObject body = new GameObject("Body") { tag = tag };
        body.transform.position = position;
        body.AddComponent<Rigidbody2D>();
        body.AddComponent<CircleCollider2D>().radius = 0.25f;
        return body;
    }

    /// <summary>
    /// A 4x1 block named after T. The AudioSource is added before T, so it is already on the object
    /// when T is attached.
    /// </summary>
    static GameObject Pad<T>(Vector3 position) where T : Component
    {
        GameObject pad = Scenes.Block(typeof(T).Name, position, new Vector2(4, 1));
        pad.AddComponent<AudioSource>();
        pad.AddComponent<T>();
        return pad;
    }

    /// <summary>Lifts the body off and puts it back: one more contact.</summary>
    static void Touch(GameObject body)
    {
        // Each half lasts 0.05 s, so one Touch advances time by 0.1 s and the collider is
        // re-enabled for a fresh contact.
        body.GetComponent<Collider2D>().enabled = false;
        Engine.Run(0.05f);
        body.GetComponent<Collider2D>().enabled = true;
        Engine.Run(0.05f);
    }

    [Fact]
    public void BouncePadPushesAlongItsUpAxis()
    {
        // The pad's top surface is at y 0, and the body falls onto it from y 1. With rebound off
        // and a force of 500, the body is moving upward faster than 5 within 0.5 s.
        BounceObstacle pad = Pad<BounceObstacle>(new Vector3(0, -0.5f, 0)).GetComponent<BounceObstacle>();
        pad.reBound = false;
        pad.forceAmount = 500;
        GameObject body = Body(new Vector3(0, 1, 0));
        Run(0.5f);
        Assert.True(body.GetComponent<Rigidbody2D>().velocity.y > 5f);
    }

    [Fact]
    public void FanBlowsBodiesUpward()
    {
        // The fan sits at the origin. A body released at y 1 ends above 1.2 after one second
        // despite gravity.
        new GameObject("Fan").AddComponent<FanHandler>();
        GameObject body = Body(new Vector3(0, 1, 0));
        Run(1f);
        Assert.True(body.transform.position.y > 1.2f);
    }

    [Fact]
    public void GravitySwitchFlipsOnceASecondAndTurnsRed()
    {
        // The body rests on the pad with zero gravity scale, so flips of global gravity do not
        // move it away.
        GameObject pad = Pad<TriggerGravityHandler>(new Vector3(0, -0.5f, 0));
        GameObject body = Body(new Vector3(0, 0.25f, 0));
        body.GetComponent<Rigidbody2D>().gravityScale = 0;
        // The first contact comes after 1.1 s and gravity is still the default. The first Touch
        // sets +6 and turns the pad red. A Touch 0.1 s later changes nothing. After another second
        // a Touch flips gravity to -6 and turns the pad white.
        Run(1.1f);
        Assert.Equal(-9.81f, Physics2D.gravity.y, 2);
        Touch(body);
        Assert.Equal(6f, Physics2D.gravity.y);
        Assert.Equal(Color.red, pad.GetComponent<SpriteRenderer>().color);
        Touch(body);
        Assert.Equal(6f, Physics2D.gravity.y);
        Run(1f);
        Touch(body);
        Assert.Equal(-6f, Physics2D.gravity.y);
        Assert.Equal(Color.white, pad.GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void BreakableBlockCracksThenFallsApart()
    {
        // A 2x1 DestructableObject block with two child parts. A body dropped from y 1 lands on
        // it.
        GameObject block = Scenes.Block("Crumbling", new Vector3(0, -0.5f, 0), new Vector2(2, 1), "DestructableObject");
        block.AddComponent<BreakableObstacle>();
        List<BreakableObstaclePart> parts = new List<BreakableObstaclePart>();
        for (int i = 0; i < 2; i++)
        {
            BreakableObstaclePart part = Scenes.Child<SpriteRenderer>(block, "Part").gameObject.AddComponent<BreakableObstaclePart>();
            part.crackedSprite = new Sprite { name = "cracked" };
            parts.Add(part);
        }
        Body(new Vector3(0, 1, 0));
        // By 0.45 s both parts show the cracked sprite. By 0.95 s the block is destroyed and the
        // parts are detached. By 1.25 s they have moved and started to fade, and by 2.75 s they
        // are gone.
        Run(0.45f);
        Assert.All(parts, p => Assert.Equal("cracked", p.GetComponent<SpriteRenderer>().sprite.name));
        Run(0.5f);
        Assert.True(block == null);
        Assert.All(parts, p => Assert.Null(p.transform.parent));
        Vector3 start = parts[0].transform.position;
        Run(0.3f);
        Assert.NotEqual(start, parts[0].transform.position);
        Assert.True(parts[0].GetComponent<SpriteRenderer>().color.a < 1f);
        Run(1.5f);
        Assert.All(parts, p => Assert.True(p == null));
    }

    [Fact]
    public void SwitchTogglesItsDoorsOnceASecond()
    {
        // The door starts closed at y 0 with an open position of y 3. After 1.1 s the switch is
        // red while the doors are closed.
        GameObject door = Scenes.Block("Door", new Vector3(5, 0, 0), new Vector2(1, 3));
        DoorMover mover = door.AddComponent<DoorMover>();
        mover.isClosed = true;
        mover.openPosition = new Vector3(5, 3, 0);
        GameObject pad = Scenes.Block("Switch", new Vector3(0, -0.5f, 0), new Vector2(2, 1));
        pad.AddComponent<AudioSource>();
        pad.AddComponent<TriggerHandler>().doorMovers = new[] { mover };
        GameObject body = Body(new Vector3(0, 0.25f, 0));
        Run(1.1f);
        Assert.Equal(Color.red, pad.GetComponent<SpriteRenderer>().color);

        // The first Touch opens the door and turns the switch white. A second Touch 0.1 s later
        // does not close it again. Within 3 s the door reaches y 3.
        Touch(body);
        Assert.False(mover.isClosed);
        Assert.Equal(Color.white, pad.GetComponent<SpriteRenderer>().color);
        Touch(body);
        Assert.False(mover.isClosed);
        Run(3f);
        Assert.Equal(3f, door.transform.position.y, 1);

        // Calling HandleCollision directly closes the door without a contact, and within 4 s it is
        // back at y 0.
        pad.GetComponent<TriggerHandler>().HandleCollision();
        Assert.True(mover.isClosed);
        Run(4f);
        Assert.Equal(0f, door.transform.position.y, 1);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void WeightPlateHoldsDoorsWhileSomethingRestsOnIt(bool withSound)
    {
        // The door starts open at y 3 with its closed position at y 0. It closes while the body
        // rests on the plate and opens again once the body is moved away. The test runs with and
        // without an AudioSource on the plate.
        GameObject door = Scenes.Block("Door", new Vector3(5, 3, 0), new Vector2(1, 3));
        DoorMover mover = door.AddComponent<DoorMover>();
        mover.closedPosition = new Vector3(5, 0, 0);
        GameObject plate = Scenes.Block("Plate", new Vector3(0, -0.5f, 0), new Vector2(2, 1));
        if (withSound) plate.AddComponent<AudioSource>();
        plate.AddComponent<TriggerWeightHandler>().doorMovers = new[] { mover };
        GameObject body = Body(new Vector3(0, 0.25f, 0));
        Run(3f);
        Assert.True(mover.isClosed);
        Assert.Equal(0f, door.transform.position.y, 1);
        Assert.Equal(Color.red, plate.GetComponent<SpriteRenderer>().color);

        body.transform.position = new Vector3(10, 10, 0);
        Run(3f);
        Assert.False(mover.isClosed);
        Assert.Equal(3f, door.transform.position.y, 1);
        Assert.Equal(Color.white, plate.GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void OnOffBlockSwitchesSpriteAndCollider()
    {
        GameObject block = Scenes.Block("On Off", Vector3.zero, new Vector2(1, 1));
        block.GetComponent<SpriteRenderer>().sprite = new Sprite { name = "on" };
        OnOffObstacle onOff = block.AddComponent<OnOffObstacle>();
        onOff.isOnState = true;
        onOff.offStateSprite = new Sprite { name = "off" };
        // The block is still on at 1.2 s and off by 1.3 s, with the off sprite and its collider
        // disabled. By 2.55 s it is back on with the original sprite.
        Run(1.2f);
        Assert.True(block.GetComponent<BoxCollider2D>().enabled);
        Run(0.1f);
        Assert.Equal("off", block.GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(block.GetComponent<BoxCollider2D>().enabled);
        Run(1.25f);
        Assert.Equal("on", block.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(block.GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void MovingPlatformsTweenOrGlideBetweenTheirEnds()
    {
        GameObject tweened = new GameObject("Tweened");
        tweened.transform.position = new Vector3(1, 1, 0);
        // The TweenPosition starts disabled and MovableObstacle drives it. From x 1, moving by 3
        // over 2 s, x is 2.5 at 1 s; after 300 more steps it sits at 4 with the tween disabled
        // again.
        tweened.AddComponent<TweenPosition>().enabled = false;
        MovableObstacle movable = tweened.AddComponent<MovableObstacle>();
        movable.tweenAmount = new Vector3(3, 0, 0);
        movable.duration = 2;

        new GameObject("Player") { tag = "Player" };
        GameObject glider = new GameObject("Glider");
        // The glider waits out its one-second start delay at x 0. It then travels past x 2.9 and
        // afterwards comes back below x 1, so it moves both ways between its ends.
        MovableObstacleNoTween noTween = glider.AddComponent<MovableObstacleNoTween>();
        noTween.endPosition = new Vector2(3, 0);
        noTween.startDelay = 1;
        // The carried mover is a kinematic child of a rail at y 5. By 1 s it has moved past x 1
        // along its path and kept y 5.
        GameObject rail = new GameObject("Rail");
        rail.transform.position = new Vector3(0, 5, 0);
        GameObject carried = new GameObject("Carried");
        carried.transform.SetParent(rail.transform, false);
        carried.AddComponent<Rigidbody2D>().isKinematic = true;
        carried.AddComponent<MovableObstacleNoTween>().endPosition = new Vector2(3, 0);

        Run(1f);
        Assert.True(carried.transform.position.x > 1f);
        Assert.Equal(5f, carried.transform.position.y);
        Assert.Equal(2.5f, tweened.transform.position.x, 1);
        Assert.Equal(0f, glider.transform.position.x);
        List<float> path = new List<float>();
        for (int i = 0; i < 300; i++)
        {
            Engine.Step();
            path.Add(glider.transform.position.x);
        }
        Assert.Equal(4f, tweened.transform.position.x);
        Assert.False(tweened.GetComponent<TweenPosition>().enabled);
        int far = path.FindIndex(x => x > 2.9f);
        Assert.True(far > 0);
        Assert.Contains(path.Skip(far), x => x < 1f);
    }

    [Fact]
    public void RotatorsSpinTheirTransformOrBody()
    {
        // The plain transform reaches 60 degrees in 0.5 s. The kinematic-body version lands
        // between 50 and 57 degrees.
        GameObject plain = new GameObject("Plain");
        plain.AddComponent<RotateObject>();
        GameObject body = new GameObject("Body");
        body.AddComponent<Rigidbody2D>().isKinematic = true;
        body.AddComponent<RotateObject>();
        Run(0.5f);
        Assert.Equal(60f, plain.transform.rotation.eulerAngles.z, 0);
        Assert.InRange(body.transform.rotation.eulerAngles.z, 50f, 57f);
    }

    [Fact]
    public void PathFollowerGoesRoundItsWaypointsAndWraps()
    {
        GameObject root = new GameObject("Waypoints");
        // The follower starts at the origin, which is the third waypoint, so the visits run 2, 0,
        // 1 and repeat.
        Vector3[] points = { new Vector3(2, 0, 0), new Vector3(2, 2, 0), new Vector3(0, 0, 0) };
        foreach (Vector3 p in points)
        {
            Waypoint waypoint = Scenes.Child<Waypoint>(root, "Waypoint");
            waypoint.transform.position = p;
            waypoint.waypointSpeed = 4;
        }
        GameObject follower = new GameObject("Spike Ball");
        FollowPathAI path = follower.AddComponent<FollowPathAI>();
        path.wayPointRoot = root.transform;
        Transform spike = Scenes.Child<SpriteRenderer>(follower, "Spike").transform;

        List<int> visits = new List<int>();
        for (int i = 0; i < 240; i++)
        {
            Engine.Step();
            for (int w = 0; w < points.Length; w++)
            {
                // A waypoint counts as visited within 0.15 units. Repeats are skipped while the
                // follower stays near the same point, so each pass is recorded once.
                if ((follower.transform.position - points[w]).magnitude < 0.15f && (visits.Count == 0 || visits[visits.Count - 1] != w)) visits.Add(w);
            }
        }
        // The recorded order must repeat 2, 0, 1 for at least five visits within 240 steps. The
        // spike child must also have rotated away from identity.
        Assert.Equal(visits.Select((w, i) => new[] { 2, 0, 1 }[i % 3]), visits);
        Assert.True(visits.Count >= 5);
        Assert.NotEqual(Quaternion.identity, spike.rotation);
    }

    [Fact]
    public void CannonFiresBallsThatGlowThenExplode()
    {
        // The ball prefab has no gravity, so its velocity shows only the launch. Its glow tween to
        // red starts disabled, and its destroyer points at the explosion prefab.
        GameObject ballPrefab = Scenes.Prefab("Cannon Ball");
        ballPrefab.tag = "CannonBall";
        ballPrefab.AddComponent<Rigidbody2D>().gravityScale = 0;
        ballPrefab.AddComponent<SpriteRenderer>();
        TweenColor glow = ballPrefab.AddComponent<TweenColor>();
        glow.enabled = false;
        glow.to = Color.red;
        CannonBallDestroyer destroyer = ballPrefab.AddComponent<CannonBallDestroyer>();
        destroyer.explosionObject = Scenes.Prefab("Explosion");
        destroyer.explosionObject.tag = "Explosion";

        GameObject cannon = new GameObject("Cannon");
        GameObject turret = new GameObject("Turret");
        GameObject spawn = new GameObject("Spawn");
        spawn.transform.position = new Vector3(1, 0, 0);
        GunHandler gun = cannon.AddComponent<GunHandler>();
        gun.cannonBall = ballPrefab;
        gun.spawnPoint = spawn;
        gun.turret = turret;

        // Elapsed times: at 2.05 s a ball is moving at +2 in x and the turret has recoiled to x
        // -0.1. At 2.15 s the turret is back at 0, and at 3.15 s two balls exist. By 6.15 s the
        // first ball glows, and by 7.15 s it is gone and an explosion exists.
        Run(2.05f);
        GameObject shot = GameObject.FindGameObjectWithTag("CannonBall");
        Assert.Equal(2f, shot.GetComponent<Rigidbody2D>().velocity.x, 2);
        Assert.Equal(-0.1f, turret.transform.position.x, 3);
        Run(0.1f);
        Assert.Equal(0f, turret.transform.position.x);
        Run(1f);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("CannonBall").Length);
        Run(3f);
        Assert.True(shot.GetComponent<TweenColor>().enabled || shot.GetComponent<SpriteRenderer>().color != Color.white);
        Run(1f);
        Assert.True(shot == null);
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Explosion"));
    }

    [Fact]
    public void SawBladeCannonAimsFiresPastThePlayerAndBreaksBlocks()
    {
        // The kinematic player is at (2, 5), in line with the cannon at (0, 5), and a breakable
        // block sits beyond it at (4, 5).
        GameObject player = Body(new Vector3(2, 5, 0), "Player");
        player.GetComponent<Rigidbody2D>().isKinematic = true;
        GameObject block = Scenes.Block("Crumbling", new Vector3(4, 5, 0), new Vector2(1, 1), "DestructableObject");
        block.AddComponent<BreakableObstacle>();

        GameObject bladePrefab = Scenes.Prefab("Saw Blade");
        bladePrefab.AddComponent<SawBladeMovementHandler>();
        GameObject cannon = new GameObject("Saw Cannon");
        cannon.transform.position = new Vector3(0, 5, 0);
        SawBladeCannonHandler handler = cannon.AddComponent<SawBladeCannonHandler>();
        handler.bullet = bladePrefab;
        handler.audioSourceLauncher = cannon.AddComponent<AudioSource>();
        handler.audioSourceSawBladeDestroyed = Scenes.Child<AudioSource>(cannon, "Destroyed");
        cannon.AddComponent<GunTargetPlayer>().sawBladeCannonHandler = handler;

        // At 1.05 s a pool of ten blades exists, with the first active at the muzzle. At 1.95 s
        // the cannon is about to fire. At 2.1 s it has fired and recoiled to x -0.1. By 2.7 s the
        // blade has passed x 2.5 and been deactivated with the destroyed sound playing. By 3.2 s
        // the block is gone.
        Run(1.05f);
        Assert.Equal(10, handler.bullets.Length);
        Assert.True(handler.bullets[0].activeSelf);
        Assert.Equal(new Vector3(0, 5, 0), handler.bullets[0].transform.position);
        Run(0.9f);
        Assert.True(handler.isSoonFiring);
        Run(0.15f);
        Assert.True(handler.isJustFired);
        Assert.Equal(-0.1f, cannon.transform.position.x, 3);
        Run(0.6f);
        Assert.True(handler.bullets[0].transform.position.x > 2.5f);
        Assert.False(handler.bullets[0].activeSelf);
        Assert.True(handler.audioSourceSawBladeDestroyed.isPlaying);
        Run(0.5f);
        Assert.True(block == null);

        // With the player moved straight above the cannon, one second later the cannon's right
        // axis points up.
        player.transform.position = new Vector3(0, 9, 0);
        Run(1f);
        Assert.Equal(1f, cannon.transform.right.y, 1);
    }

    [Fact]
    public void EvilBallRollsTowardThePlayerFromThreeSeconds()
    {
        Scenes.Block("Floor", new Vector3(0, -0.5f, 0), new Vector2(40, 1));
        // The kinematic player waits at x 8 on a long floor. The ball stays at x 0 through 2.9 s,
        // and by 5.9 s it has rolled past x 1 with its x speed below 3.5, against a max speed of
        // 3.
        Body(new Vector3(8, 0.25f, 0), "Player").GetComponent<Rigidbody2D>().isKinematic = true;
        GameObject evil = Body(new Vector3(0, 0.25f, 0));
        evil.AddComponent<EvilBallAI>().maxSpeed = 3;
        Run(2.9f);
        Assert.Equal(0f, evil.transform.position.x, 2);
        Run(3f);
        Assert.True(evil.transform.position.x > 1f);
        Assert.True(evil.GetComponent<Rigidbody2D>().velocity.x < 3.5f);
    }

    [Fact]
    public void EvilBlockSlidesTurnsAtAMarkerButNotAStarAndComesBack()
    {
        Scenes.Block("Floor", new Vector3(0, -0.5f, 0), new Vector2(40, 1));
        GameObject evil = new GameObject("Evil Block");
        evil.transform.position = new Vector3(0, 0.25f, 0);
        evil.AddComponent<Rigidbody2D>();
        evil.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        EvilBlockAI ai = evil.AddComponent<EvilBlockAI>();
        // A Star-tagged trigger at x 1 and an untagged trigger at x 4 lie in the block's path.
        Scenes.Block("Star", new Vector3(1, 0.25f, 0), new Vector2(0.2f, 1), "Star").GetComponent<BoxCollider2D>().isTrigger = true;
        Scenes.Block("Marker", new Vector3(4, 0.25f, 0), new Vector2(0.2f, 1)).GetComponent<BoxCollider2D>().isTrigger = true;
        // The block is still at x 0 at 3 s. At 4.5 s it is moving right past x 1.5, so it went
        // through the star trigger without turning. By 7.5 s it has turned at the x 4 trigger. By
        // 10.5 s it is back below x 2 at a speed of at most 2.5.
        Run(3f);
        Assert.Equal(0f, evil.transform.position.x, 2);
        Run(1.5f);
        Assert.Equal(1f, ai.horisontalInput);
        Assert.True(evil.transform.position.x > 1.5f);
        Run(3f);
        Assert.Equal(-1f, ai.horisontalInput);
        Run(3f);
        Assert.True(evil.transform.position.x < 2f);
        Assert.True(evil.GetComponent<Rigidbody2D>().velocity.magnitude <= 2.5f);
    }

    [Fact]
    public void GhostDriftsTowardThePlayerAndFadesWhilePausing()
    {
        // The player is at x 10. The ghost stays put through 2.9 s and has drifted past x 1 by 4.9
        // s. Over the next 2 s it fades below 0.6 alpha and moves less than a unit; after 2 s more
        // it is nearly opaque again.
        new GameObject("Player") { tag = "Player" }.transform.position = new Vector3(10, 0, 0);
        GameObject ghost = new GameObject("Ghost");
        SpriteRenderer sprite = ghost.AddComponent<SpriteRenderer>();
        ghost.AddComponent<GhostAI>();
        Run(2.9f);
        Assert.Equal(0f, ghost.transform.position.x);
        Run(2f);
        float moved = ghost.transform.position.x;
        Assert.True(moved > 1f);
        Run(2f);
        Assert.True(sprite.color.a < 0.6f);
        Assert.True(ghost.transform.position.x - moved < 1f);
        Run(2f);
        Assert.True(sprite.color.a > 0.9f);
    }

    [Fact]
    public void RoomTransitionMovesCameraAndBallOnceASecond()
    {
        // The ball has no gravity and starts at x -3, away from the trigger at the origin. The
        // first 1.1 s pass before any entry.
        GameGlobals.gameMode = GameModes.normal;
        Camera camera = Scenes.MainCamera(new Vector3(0, 0, -10));
        GameObject ball = Body(new Vector3(-3, 0, 0), "Player");
        ball.GetComponent<Rigidbody2D>().gravityScale = 0;
        GameObject zone = new GameObject("Room Edge");
        zone.AddComponent<BoxCollider2D>().isTrigger = true;
        TransitionCamera transition = zone.AddComponent<TransitionCamera>();
        transition.transitionCameraToPosition = new Vector3(20, 0, 0);
        transition.transitionPlayerToPosition = new Vector3(17, 0, 0);
        Run(1.1f);

        // Placed in the zone moving at +5, within two steps the ball is moved to x 17 with its
        // velocity zeroed.
        ball.transform.position = Vector3.zero;
        ball.GetComponent<Rigidbody2D>().velocity = new Vector2(5, 0);
        Engine.Step();
        Engine.Step();
        Assert.Equal(17f, ball.transform.position.x);
        Assert.Equal(Vector2.zero, ball.GetComponent<Rigidbody2D>().velocity);
        // Entering again within the same second does not move the ball. The camera moves toward x
        // 20: it is between 10 and 19 after 0.5 s and within 0.5 of 20 after 3 s, always keeping z
        // -10.
        ball.transform.position = Vector3.zero;
        Run(0.5f);
        Assert.Equal(0f, ball.transform.position.x);
        Assert.InRange(camera.transform.position.x, 10f, 19f);
        Run(2.5f);
        Assert.InRange(camera.transform.position.x, 19.5f, 20.01f);
        Assert.Equal(-10f, camera.transform.position.z);
    }

    [Fact]
    public void ShakeRumblesThePadAndSettlesOnItsPosition()
    {
        // A pad name is set so that player 0 has a joystick to vibrate.
        Engine.joystickNames = new[] { "Pad" };
        CameraHandler cameraHandler = Scenes.MainCamera(new Vector3(0, 0, -10)).GetComponent<CameraHandler>();
        Engine.Step();
        // ShakeScreen(0.3, 0.4) gives motor 1 a strength of 0.9 and motor 0 a duration of 0.4.
        cameraHandler.ShakeScreen(0.3f, 0.4f);
        Joystick pad = ReInput.players.GetPlayer(0).controllers.Joysticks[0];
        Assert.Equal(0.9f, pad.GetVibration(1));
        Assert.Equal(0.4f, pad.GetVibrationDuration(0));
        Engine.Step();
        // One frame in, the camera is offset by a non-zero amount of at most 0.31. After 0.5 s it
        // is back exactly at its start.
        Vector3 offset = cameraHandler.transform.position - new Vector3(0, 0, -10);
        Assert.InRange(offset.magnitude, 0.0001f, 0.31f);
        Run(0.5f);
        Assert.Equal(new Vector3(0, 0, -10), cameraHandler.transform.position);
    }

    [Fact]
    public void ParallaxLayerFollowsTheCamera()
    {
        // With the camera at (10, 10, -10), one step places the parallax layer at (8, 298, 0).
        CameraHandler cameraHandler = Scenes.MainCamera(new Vector3(10, 10, -10)).GetComponent<CameraHandler>();
        cameraHandler.backgroundParallaxLayer = new GameObject("Background").transform;
        Engine.Step();
        Assert.Equal(new Vector3(8, 298, 0), cameraHandler.backgroundParallaxLayer.position);
    }

    [Fact]
    public void OrthoSizeFollowsTheScreenAndRecordsItsEdges()
    {
        Camera camera = Scenes.MainCamera(new Vector3(0, 0, -10));
        SetCameraOrthoSize ortho = camera.gameObject.AddComponent<SetCameraOrthoSize>();
        // The default screen gives size 5. A 1080x1920 portrait screen gives 16, and the
        // half-width is 16 × 1080 / 1920 = 9, so the left edge is -9 and the top edge is 16.
        Engine.Step();
        Assert.Equal(5f, camera.orthographicSize);
        Engine.screenWidth = 1080;
        Engine.screenHeight = 1920;
        Engine.Step();
        Assert.Equal(16f, camera.orthographicSize);
        Assert.Equal(-9f, ortho.screenLimitLeft, 3);
        Assert.Equal(16f, ortho.screenLimitUp, 3);
    }

    [Fact]
    public void DirectionCheckerSamplesEveryTenthOfASecond()
    {
        // At a speed of 1 unit per second, a 0.1 s sample covers about 0.1 in x. That is why
        // direction.x is expected between 0.09 and 0.13, with y at 0.
        GameObject mover = new GameObject("Mover");
        Rigidbody2D body = mover.AddComponent<Rigidbody2D>();
        body.isKinematic = true;
        body.velocity = new Vector2(1, 0);
        DirectionChecker checker = mover.AddComponent<DirectionChecker>();
        Run(0.5f);
        Assert.InRange(checker.direction.x, 0.09f, 0.13f);
        Assert.Equal(0f, checker.direction.y);
    }
}
