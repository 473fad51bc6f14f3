/*
 * Tests for the single player controller: stick movement and facing, aim positions, jumps with a
 * grace time and one double jump, wall jumps, upside-down play, catapult launches and god mode.
 * Jump counts are read from the checkpoint stats that each Level build records. The host's fake
 * input and clock drive each frame.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : SceneTest
{
    PlayerControllerScript p1, p2;
    GameObject ground;

    /// <summary>
    /// Places a floor 1.5 units below the first player unless onGround is false, and can add a
    /// second player 6 units to the right.
    /// </summary>
    void Level(Vector3 p1At, bool two = false, bool onGround = true)
    {
        Host.Build(() =>
        {
            Scene.Camera();
            // The checkpoint is stored in the base class's field so the tests can read the jump
            // stats.
            checkpoint = Scene.Checkpoint("Start", Scene.Object("Section").transform, initial: true);
            if (onGround) ground = Scene.Ground("Floor", new Vector2(p1At.x, p1At.y - 1.5f), new Vector2(40, 1));
            p1 = Scene.Player("Player1", p1At);
            if (two) p2 = Scene.Player("Player2", p1At + new Vector3(6, 0, 0));
        });
        Host.Frame();
    }

    void Jump() { Scene.Press("JumpPlayer1"); }
    Rigidbody2D Body(PlayerControllerScript p) { return p.GetComponent<Rigidbody2D>(); }

    [Fact]
    public void TheStickMovesAndTurnsThePlayerAndJumpsAreReportedAsPlayEvents()
    {
        Level(Vector3.zero);
        Assert.True(p1.grounded);
        Host.SetAxis("HorizontalPlayer1", 1f);
        Host.Run(1f);
        Assert.InRange(Body(p1).velocity.x, 1f, 5f);
        Assert.True(p1.transform.position.x > 0.5f);
        Assert.True(p1.facingRight);
        Assert.Equal(0, p1.shootPosition);

        // Facing changes one frame late: still right after the first frame, left after the second.
        Host.SetAxis("HorizontalPlayer1", -1f);
        Host.Frame();
        Assert.True(p1.facingRight);
        Host.Frame();
        Assert.False(p1.facingRight);
        Assert.Equal(1, p1.shootPosition);
        // A weak horizontal input plus vertical -1 sets aim 2, and the target rotator then points
        // up.
        Host.SetAxis("HorizontalPlayer1", 0.2f);
        Host.SetAxis("VerticalPlayer1", -1f);
        Host.Run(0.04f);
        Assert.Equal(2, p1.shootPosition);
        Near(Vector3.up, p1.transform.Find("TargetRotator").rotation * Vector3.right);
        Host.SetAxis("VerticalPlayer1", 1f);
        Host.Run(0.04f);
        Assert.Equal(1, p1.shootPosition);
        Host.SetAxis("VerticalPlayer1", 0f);

        Jump();
        Assert.True(Body(p1).velocity.y > 0f);
        Host.Run(0.3f);
        Assert.False(p1.grounded);
        // After the double jump, a third press in the air is not counted.
        Jump();
        Jump();
        Assert.Equal(1u, checkpoint.player_1_stats.jumps);
        Assert.Equal(1u, checkpoint.player_1_stats.double_jumps);
        Assert.False(p1.doublejump_active);
    }

    [Fact]
    public void AJumpNeedsTheGraceTimeOrTheDoubleJumpWhichGroundAndWallsGiveBack()
    {
        Level(Vector3.zero);
        Object.Destroy(ground);
        // The floor was removed 0.1 s ago, yet the jump still counts as a ground jump and leaves
        // the double jump available.
        Host.Run(0.1f);
        Jump();
        Assert.Equal(1u, checkpoint.player_1_stats.jumps);
        Assert.True(p1.doublejump_active);

        Host.Run(0.3f);
        Body(p1).velocity = Vector2.zero;
        Jump();
        Assert.Equal(1u, checkpoint.player_1_stats.double_jumps);
        // With the double jump used, a further press changes no count.
        Jump();
        Assert.Equal(1u, checkpoint.player_1_stats.double_jumps);
        Assert.Equal(1u, checkpoint.player_1_stats.jumps);

        Host.Run(1.6f);
        Body(p1).velocity = Vector2.zero;
        // A wall placed just to the left gives the double jump back, and jumping off it pushes
        // right at more than 50.
        GameObject wall = Scene.Ground("Wall", (Vector2)p1.transform.position + new Vector2(-1.5f, 0), new Vector2(1, 10));
        Host.Frame();
        Assert.True(p1.doublejump_active);
        Jump();
        Assert.Equal(1u, checkpoint.player_1_stats.wall_jumps);
        Assert.True(Body(p1).velocity.x > 50f);

        Object.Destroy(wall);
        Host.Run(1.6f);
        Body(p1).velocity = Vector2.zero;
        p1.doublejump_active = false;
        // The double jump is cleared by hand first, so the floor's refill is what the assert sees.
        Scene.Ground("Floor", (Vector2)p1.transform.position + new Vector2(0, -1.5f), new Vector2(40, 1));
        Host.Frame();
        Assert.True(p1.doublejump_active);
    }

    [Fact]
    public void InvertTurnsThePlayerOverWithItsProbesAndTwiceRestoresIt()
    {
        // Starts in the air with no floor. Setting gravity to 10 first shows that Invert negates
        // whatever value is there.
        Level(new Vector3(0, 5, 0), onGround: false);
        p1.GetComponent<Rigidbody2D>().gravityScale = 10f;
        p1.Invert();
        Assert.True(p1.inverted);
        Assert.Equal(180f, p1.transform.eulerAngles.z, 3);
        Assert.Equal(-500f, p1.jumpForce);
        Assert.Equal(-10f, Body(p1).gravityScale);

        // The ceiling's lower edge is 1 unit above the player, at 6.5 minus 0.5, so the inverted
        // player stands on it.
        GameObject ceiling = Scene.Ground("Ceiling", new Vector2(0, 6.5f), new Vector2(40, 1));
        Host.Frame();
        Assert.True(p1.grounded);
        Object.Destroy(ceiling);
        Scene.Ground("Wall", new Vector2(-1.5f, 5), new Vector2(1, 10));
        Host.Frame();
        Jump();
        Assert.Equal(1u, checkpoint.player_1_stats.wall_jumps);
        // When inverted, a wall jump still pushes right but sends the player down.
        Assert.True(Body(p1).velocity.x > 50f);
        Assert.True(Body(p1).velocity.y < 0f);

        // When inverted, vertical +1 gives aim 3.
        Host.SetAxis("VerticalPlayer1", 1f);
        Host.Run(0.04f);
        Assert.Equal(3, p1.shootPosition);

        p1.Invert();
        Assert.False(p1.inverted);
        Assert.Equal(0f, p1.transform.eulerAngles.z, 3);
        Assert.Equal(500f, p1.jumpForce);
        Assert.Equal(10f, Body(p1).gravityScale);
    }

    [Fact]
    public void TheCatapultFlagLaunchesAlongItsAngleAndKeyGTogglesGodMode()
    {
        Level(Vector3.zero);
        // Any velocity from before the launch is discarded. The 90-degree launch leaves exactly
        // (0, 20).
        Body(p1).velocity = new Vector2(3, 3);
        p1.catapult_angle = 90f;
        p1.catapult_force = 1000f;
        p1.launch = true;
        Host.Frame();
        Assert.False(p1.launch);
        Assert.Equal(0f, Body(p1).velocity.x, 3);
        Assert.Equal(20f, Body(p1).velocity.y, 3);

        Host.SetKey(KeyCode.G, true);
        Host.Frame();
        Host.SetKey(KeyCode.G, false);
        Assert.True(p1.godMode);
        // God mode moves the collider offset to (0, 1000) and stops the body.
        Assert.Equal(new Vector2(0, 1000), p1.GetComponent<BoxCollider2D>().offset);
        Assert.Equal(Vector2.zero, Body(p1).velocity);
        float x = p1.transform.position.x;
        Host.SetAxis("HorizontalPlayer1", 1f);
        Host.Frame();
        // In god mode a full stick moves the transform exactly 5 units in that one frame.
        Assert.Equal(x + 5f, p1.transform.position.x, 3);

        Host.SetAxis("HorizontalPlayer1", 0f);
        Host.SetKey(KeyCode.G, true);
        Host.Frame();
        Assert.False(p1.godMode);
        // Turning god mode off gives back gravity 10 and the zero collider offset.
        Assert.Equal(10f, Body(p1).gravityScale);
        Assert.Equal(Vector2.zero, p1.GetComponent<BoxCollider2D>().offset);
    }
}
