/*
 * Checks a shot switch and the catapult. A shot on a TriggerScript turns its halo red, plays a
 * sound, turns on its target's activated body and sends a red pulse along its wire, and the halo
 * turns green after half a second. A shot on a CatapultTriggerScript launches the player touching
 * the catapult and credits the shooter's stats. The catapult shows its raised body briefly, and it
 * lets go of the player only when the player stops touching it. Machines builds the shared level,
 * and Wire builds a three-vertex wire with a segment prefab.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SwitchTests : SceneTest
{
    CatapultScript catapult;
    PlayerControllerScript player;

    /// <summary>
    /// Both tests use one player and a catapult with both bodies. The more callback adds each
    /// test's switch to the same level.
    /// </summary>
    void Machines(System.Action more)
    {
        Level(() =>
        {
            player = Scene.Player("Player1", Vector3.zero);
            catapult = Scene.Object("Catapult").AddComponent<CatapultScript>();
            Scene.Object("Body3D", catapult.transform);
            Scene.Object("Body3D_Activated", catapult.transform);
            more();
        });
    }

    static WireScript Wire(Transform parent)
    {
        WireScript wire = Scene.Add<WireScript>("Wire", parent);
        Transform vertices = Scene.Object("Vertices", wire.transform).transform;
        // The wire bends: it runs 3 to the right, then 2 up.
        foreach (Vector3 v in new[] { new Vector3(0, 0, 0), new Vector3(3, 0, 0), new Vector3(3, 2, 0) })
            Scene.Object("Vertex", vertices).transform.position = v;
        Scene.Object("Segments", wire.transform);
        GameObject segment = Scene.Add<Light>("Segment").gameObject;
        segment.AddComponent<MeshRenderer>();
        // The wire's segment prefab is a Light with a MeshRenderer, so segments can be lit and
        // tinted.
        wire.wireCmp = Host.MarkPrefab(segment);
        return wire;
    }

    [Fact]
    public void AShotSwitchPlaysTurnsItsHaloRedThenGreenActsOnItsTargetAndPulsesItsWire()
    {
        TriggerScript trigger = null;
        WireScript wire = null;
        Machines(() =>
        {
            Transform machine = Scene.Object("Switch").transform;
            trigger = Scene.Add<TriggerScript>("Trigger", machine);
            Scene.Object("Body3D", trigger.transform);
            Scene.Add<Light>("Halo", trigger.transform).range = 4f;
            trigger.TriggerableObj = catapult.gameObject;
            wire = Wire(machine);
        });
        Transform[] segments = wire.transform.Find("Segments").Cast<Transform>().ToArray();
        // The test expects three segments, at x = 1, 2 and 3, with the third one level with y = 1
        // on the vertical run.
        Assert.Equal(new[] { 1f, 2f, 3f }, segments.Select(s => s.position.x));
        Assert.Equal(1f, segments[2].position.y, 4);

        // The shooter is Player2 here. The catapult test uses Player1 to check which player's
        // stats get the hit.
        PlayerBulletScript bullet = Scene.Shot("Player2", new Vector2(5, 0));
        Scene.Enter(trigger, bullet);
        Light halo = trigger.transform.Find("Halo").GetComponent<Light>();
        Assert.Equal(Color.red, halo.color);
        Assert.True(trigger.GetComponent<AudioSource>().isPlaying);
        Assert.True(catapult.transform.Find("Body3D_Activated").gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("BulletSparks(Clone)"));
        Host.Frame();
        Assert.False(bullet);
        // The halo's range of 4 is expected to grow to 4.08 after one frame.
        Assert.Equal(4.08f, halo.range, 3);
        Host.Run(0.14f);
        // Some segment should be lit and red 0.14 seconds into the pulse.
        Assert.Contains(segments, s => s.GetComponent<Light>().enabled && s.GetComponent<Renderer>().material.color.Equals(Color.red));

        // At 0.5 seconds in total, the halo should be green and the whole wire dark.
        Host.Run(0.36f);
        Assert.Equal(Color.green, halo.color);
        Assert.DoesNotContain(segments, s => s.GetComponent<Light>().enabled);
    }

    [Fact]
    public void TheCatapultLaunchesThePlayerOnItAndShowsItsRaisedBodyBriefly()
    {
        CatapultTriggerScript trigger = null;
        Machines(() =>
        {
            Transform machine = Scene.Object("CatapultSwitch").transform;
            trigger = Scene.Add<CatapultTriggerScript>("Trigger", machine);
            trigger.catapult = catapult.gameObject;
            Wire(machine);
        });
        Assert.False(catapult.transform.Find("Body3D_Activated").gameObject.activeSelf);
        // An angle of 90 points the launch straight up, and the check at 436 expects only vertical
        // speed.
        player.catapult_angle = 90f;
        player.catapult_force = 1000f;
        // Sends the collision message straight to the catapult, so it records the player as
        // touching it.
        catapult.SendMessage("OnCollisionEnter2D", new Collision2D(player.gameObject));

        PlayerBulletScript bullet = Scene.Shot("Player1");
        Scene.Enter(trigger, bullet);
        // The shooter is Player1, so the hit counts in the initial checkpoint's player_1_stats.
        Assert.Equal(1u, checkpoint.player_1_stats.bullets_hit);
        Assert.True(player.launch);
        Assert.True(catapult.GetComponent<AudioSource>().isPlaying);
        Assert.False(catapult.transform.Find("Body3D").gameObject.activeSelf);
        Host.Frame();
        Assert.False(bullet);
        Assert.Equal(20f, player.GetComponent<Rigidbody2D>().velocity.y, 3);
        Host.Run(0.1f);
        Assert.True(catapult.transform.Find("Body3D").gameObject.activeSelf);
        Assert.False(catapult.transform.Find("Body3D_Activated").gameObject.activeSelf);

        // A crate leaving the catapult must not release the player, so launch stays set.
        catapult.SendMessage("OnCollisionExit2D", new Collision2D(Scene.Object("Crate")));
        catapult.Interact();
        Assert.True(player.launch);
        Host.Frame();
        // Once the player has left, Interact clears both launch and touching_player.
        catapult.SendMessage("OnCollisionExit2D", new Collision2D(player.gameObject));
        catapult.Interact();
        Assert.False(player.launch);
        Assert.Null(catapult.touching_player);
    }
}
