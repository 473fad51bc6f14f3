/*
 * Checks the tether between the two players and the gravity zones. While LinkActivate is held, the
 * spring joint takes the players' current distance. It only ever shortens that distance, and a
 * bolt is drawn between them with a flickering light. Released, the link engages again by itself
 * once the players are farther apart than the joint's maximum distance. A gravity zone flips
 * gravity for the players it is set for, whichever player enters it, and plays their effect and
 * its own sound.
 */
using UnityEngine;
using Xunit;

public class TetherGravityTests : SceneTest
{
    PlayerControllerScript p1, p2;

    /// <summary>
    /// Builds Player1 at the origin and Player2 gap units to its right.
    /// </summary>
    void Players(float gap)
    {
        Host.Build(() =>
        {
            Scene.Camera();
            p1 = Scene.Player("Player1", Vector3.zero);
            p2 = Scene.Player("Player2", new Vector3(gap, 0, 0));
        });
        Host.Frame();
    }

    [Fact]
    public void TheTetherEngagesWhileHeldOnlyShortensAndHoldsTheMaximumDistance()
    {
        Players(6f);
        LinkScript link = p1.GetComponent<LinkScript>();
        SpringJoint2D joint = p1.GetComponent<SpringJoint2D>();
        Assert.False(link.IsLink);

        Host.SetButton("LinkActivate", true);
        Host.Frame();
        Assert.True(link.IsLink && joint.enabled && link.Bolt.activeSelf);
        // The joint takes the players' current distance, 6, as its length.
        Assert.Equal(6f, joint.distance, 4);
        // The bolt sits halfway between them at (3, 0, 0). The next check expects it scaled to
        // distance × 0.24 / 37, and turned 90 degrees to lie along the x axis.
        Near(new Vector3(3, 0, 0), link.Bolt.transform.position);
        Assert.Equal(6f * 0.24f / 37f, link.Bolt.transform.localScale.y, 5);
        Assert.Equal(90f, link.Bolt.transform.eulerAngles.z, 3);
        Assert.True(p1.GetComponent<AudioController>().IsPlaying("Link_01"));

        p2.transform.position = new Vector3(4, 0, 0);
        Host.Frame();
        // Moving closer to 4 shortens the joint, and moving back out to 5 leaves it at 4.
        Assert.Equal(4f, joint.distance, 4);
        p2.transform.position = new Vector3(5, 0, 0);
        Host.Frame();
        Assert.Equal(4f, joint.distance, 4);

        // The link light starts hidden, shows after 0.06 seconds, and is hidden again 0.1 seconds
        // later, which matches the 0.1 lightTime that Scene.Player sets.
        Assert.False(link.Light.activeSelf);
        Host.Run(0.06f);
        Assert.True(link.Light.activeSelf);
        Host.Run(0.1f);
        Assert.False(link.Light.activeSelf);

        Host.SetAxis("HorizontalPlayer1", 1f);
        Host.Run(0.04f);
        // The test expects Player1 to move at 0.4 after 0.04 seconds of full right input while
        // tethered.
        Assert.Equal(0.4f, p1.GetComponent<Rigidbody2D>().velocity.x, 3);
        Host.SetAxis("HorizontalPlayer1", 0f);

        Host.SetButton("LinkActivate", false);
        Host.Frame();
        Assert.False(link.IsLink || joint.enabled || link.Bolt.activeSelf);
        Assert.False(p1.GetComponent<AudioController>().IsPlaying("Link_01"));
        // 12 is past the 10 that Scene.Player sets on the joint, so the link engages again with
        // the button released.
        p2.transform.position = new Vector3(12, 0, 0);
        Host.Frame();
        Assert.True(link.IsLink);
    }

    [Fact]
    public void AGravityZoneInvertsTheSelectedPlayersWithTheirEffectAndItsColour()
    {
        ChangeGravity onlyP1 = null, both = null;
        Host.Build(() =>
        {
            Scene.Camera();
            p1 = Scene.Player("Player1", Vector3.zero);
            p2 = Scene.Player("Player2", new Vector3(6, 0, 0));
            onlyP1 = Scene.Object("ZoneP1").AddComponent<ChangeGravity>();
            // The zone with p1 set acts on Player1 only. The zone left unset acts on both players.
            onlyP1.p1 = true;
            Scene.Add<MeshRenderer>("Body3D", onlyP1.transform);
            both = Scene.Object("ZoneBoth").AddComponent<ChangeGravity>();
            Scene.Add<MeshRenderer>("Body3D", both.transform);
        });
        Host.Frame();
        // Each zone's body is coloured by its setting: pink for the Player1-only zone and green
        // for the zone that acts on both.
        Assert.Equal((Color)new Color32(255, 0, 238, 100), onlyP1.transform.Find("Body3D").GetComponent<MeshRenderer>().material.color);
        Assert.Equal(Color.green, both.transform.Find("Body3D").GetComponent<MeshRenderer>().material.color);

        // Player2 enters the Player1-only zone, yet only Player1 flips.
        Scene.Enter(onlyP1, p2);
        Assert.True(p1.inverted);
        Assert.False(p2.inverted);
        Assert.True(p1.transform.Find("GravityEffectUp").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(onlyP1.GetComponent<AudioSource>().isPlaying);

        // Entering the shared zone flips both players: Player1 goes back upright with its down
        // effect, and Player2 inverts with its up effect.
        Scene.Enter(both, p1);
        Assert.False(p1.inverted);
        Assert.True(p2.inverted);
        Assert.True(p1.transform.Find("GravityEffectDown").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(p2.transform.Find("GravityEffectUp").GetComponent<ParticleSystem>().isPlaying);
    }
}
