/*
 * Drives CameraScript through built scenes and checks where it places itself from player
 * positions, facings, shakes, the boss lock and direction triggers. Each test first calls Level,
 * which fills the cam, p1 and p2 fields that the assertions read. It then advances time with Host
 * and compares the camera transform.
 */
using UnityEngine;
using Xunit;

public class CameraTests : SceneTest
{
    CameraScript cam;
    PlayerControllerScript p1, p2;

    /// <summary>
    /// Builds the camera at (0, 16, -10) with a lead of 5 and a maximum spread of 20, Player1 at
    /// the origin and, when two is set, Player2 at (10, 4, 0). The extra frame lets the new objects
    /// run once before any assertion.
    /// </summary>
    void Level(bool two)
    {
        Host.Build(() =>
        {
            cam = Scene.Camera();
            cam.transform.position = new Vector3(0, 16, -10);
            cam.ViewOffset = 5f;
            cam.maxPlayersDistance = 20f;
            p1 = Scene.Player("Player1", Vector3.zero);
            if (two) p2 = Scene.Player("Player2", new Vector3(10, 4, 0));
        });
        Host.Frame();
    }

    /// <summary>
    /// Both players face right at x 0 and 10, so the midpoint 5 plus the lead of 5 gives x 10. With
    /// Player2 turned left at x 20 the leads cancel and x stays at the midpoint 10. The two are
    /// then 20 apart, which equals maxPlayersDistance and raises the flag; at 19.9 apart the flag
    /// clears.
    /// </summary>
    [Fact]
    public void TheCameraLeadsTwoPlayersFacingOneWayCentresThemFacingApartAndFlagsTheMaximumDistance()
    {
        Level(two: true);
        Host.Run(3f);
        Near(new Vector3(10, 16, -10), cam.transform.position);
        Assert.False(cam.IsMaxDistance);

        p2.facingRight = false;
        p2.transform.position = new Vector3(20, 4, 0);
        Host.Run(3f);
        Near(new Vector3(10, 16, -10), cam.transform.position);
        Assert.True(cam.IsMaxDistance);
        p2.transform.position = new Vector3(19.9f, 4, 0);
        Host.Frame();
        Assert.False(cam.IsMaxDistance);

        p1.transform.position = new Vector3(-30, 0, 0);
        // RestartCamera snaps at once: the midpoint of -30 and 19.9 is -5.05, with no lead because
        // the facings differ.
        cam.RestartCamera();
        Assert.Equal(-5.05f, cam.transform.position.x, 3);
        Object.Destroy(p2.gameObject);
        Host.Run(1f);
        // After Player2 is destroyed the camera is expected to hold -5.05 for a second, and
        // SetBoss2Cam then pulls it to x 50.
        Assert.Equal(-5.05f, cam.transform.position.x, 3);
        cam.SetBoss2Cam(50f);
        Host.Run(4f);
        Assert.Equal(50f, cam.transform.position.x, 2);
    }

    [Fact]
    public void OnePlayerIsLedByItsFacing()
    {
        // A lone player is led by 5 in its facing direction, so a restart puts x at +5 and then at
        // -5.
        Level(two: false);
        cam.RestartCamera();
        Assert.Equal(5f, cam.transform.position.x, 3);
        p1.facingRight = false;
        cam.RestartCamera();
        Assert.Equal(-5f, cam.transform.position.x, 3);
    }

    [Fact]
    public void AShakeRunsItsSecondsThenSettlesOnTheOriginalHeight()
    {
        Level(two: false);
        cam.RestartCamera();
        cam.ShakeForSeconds(1f, CameraScript.ShakeIntensity.Light);
        Host.Frame();
        // A light shake is expected to leave the height untouched on its first frame.
        Assert.Equal(16f, cam.transform.position.y);

        cam.ShakeForSeconds(1f, CameraScript.ShakeIntensity.Agressive);
        float lowest = 16f, highest = 16f;
        for (int i = 0; i < 40; i++)
        {
            Host.Frame();
            lowest = Mathf.Min(lowest, cam.transform.position.y);
            highest = Mathf.Max(highest, cam.transform.position.y);
        }
        Assert.True(highest - lowest > 0.5f);
        Host.Run(0.2f);
        // Once the second has passed, the height returns to 16, and given more time the camera
        // settles back on its lead position (5, 16, -10).
        Assert.Equal(16f, cam.transform.position.y, 4);
        Host.Run(2f);
        Near(new Vector3(5, 16, -10), cam.transform.position);
    }

    [Fact]
    public void ADirectionTriggerSwitchesTheAxisOnlyOnceBothPlayersCrossed()
    {
        Level(two: true);
        CameraDirTriggerScript trigger = Scene.Object("Turn").AddComponent<CameraDirTriggerScript>();
        trigger.xFixedPosition = 7f;
        trigger.yFixedPosition = 3f;
        Host.Frame();
        // An exit by one player leaves the axis alone; the switch waits for both. After it, x is
        // fixed at xFixedPosition 7 and y follows the players' midpoint, (0 + 4) / 2 = 2.
        Scene.Exit(trigger, p1);
        Assert.Equal(CameraScript.Direction.Horizontal, cam.CamDirection);
        Scene.Exit(trigger, p2);
        Assert.Equal(CameraScript.Direction.Vertical, cam.CamDirection);
        Assert.Equal(7f, cam.fixedPosition);
        Host.Run(3f);
        Near(new Vector3(7, 2, -10), cam.transform.position);

        // A second pair of exits switches back to horizontal and fixes yFixedPosition 3.
        Scene.Exit(trigger, p1);
        Assert.Equal(CameraScript.Direction.Vertical, cam.CamDirection);
        Scene.Exit(trigger, p2);
        Assert.Equal(CameraScript.Direction.Horizontal, cam.CamDirection);
        Assert.Equal(3f, cam.fixedPosition);
    }
}
