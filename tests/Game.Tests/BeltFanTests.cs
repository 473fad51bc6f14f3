/*
 * Drives conveyor belts, turbo belts, fan chains and fan pushers through small levels and checks
 * the velocities, directions, colours and particle positions they produce. Each test builds its
 * objects inside Level, then steps time with Host.Frame, one 0.02 s frame, or Host.Run, which runs
 * round(seconds / 0.02) frames, so Run(0.6f) is 30 frames. The three fan tests share the chain,
 * near and far fields, which Fans fills. Contact comes from sending OnCollisionStay2D straight to
 * a belt, and button presses from Scene.Enter with a player's shot.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BeltFanTests : SceneTest
{
    static Rigidbody2D Crate(string name, Vector3 at)
    {
        Rigidbody2D crate = Scene.Add<Rigidbody2D>(name);
        crate.transform.position = at;
        return crate;
    }

    /// <summary>
    /// Each call is one contact event with the body as the other collider, so the test, not
    /// physics, decides when a belt pushes.
    /// </summary>
    static void Touch(Component belt, Component body) { belt.SendMessage("OnCollisionStay2D", new Collision2D(body.gameObject)); }

    [Fact]
    public void ABeltPushesWhatItCarriesReversesForItsTimeAndRevertsWithColoursAndParticles()
    {
        ConveyorBeltScript belt = null;
        Rigidbody2D crate = null;
        Level(() =>
        {
            GameObject b = Scene.Object("Belt");
            Scene.Add<MeshRenderer>("BobineLeft", b.transform).transform.position = new Vector3(-5, 0, 0);
            Scene.Add<MeshRenderer>("BobineRight", b.transform).transform.position = new Vector3(5, 0, 0);
            Scene.Add<MeshRenderer>("Body3D", Scene.Object("TopBelt", b.transform).transform);
            Scene.Add<MeshRenderer>("Body3D", Scene.Object("BotBelt", b.transform).transform);
            Scene.Object("Particles", b.transform);
            belt = b.AddComponent<ConveyorBeltScript>();
            belt.direction = new Vector2(1, 0);
            belt.force = 10f;
            belt.time_to_change = 1f;
            belt.beltSpeed = 1f;
            belt.particleAmount = 4;
            belt.particleInstatiable = Host.MarkPrefab(Scene.Object("Dot"));
            belt.rightColor = Color.red;
            belt.leftColor = Color.blue;
            crate = Crate("Crate", new Vector3(0, 1, 0));
        });
        Color Top() { return belt.transform.Find("TopBelt/Body3D").GetComponent<Renderer>().material.color; }
        float[] Dots() { return belt.transform.Find("Particles").Cast<Transform>().Select(t => t.position.x).ToArray(); }
        Assert.Equal(Color.red, Top());
        // Four dots over the 10-unit span between the bobines at -5 and 5 sit 2.5 apart; 2.7 + 2.5
        // passes the right end, so the fourth wraps to -4.8.
        Assert.Equal(new[] { -2.3f, 0.2f, 2.7f, -4.8f }, Dots().Select(x => (float)System.Math.Round(x, 3)));
        Assert.Equal(0.2f, belt.GetComponent<AudioSource>().volume, 4);

        Touch(belt, crate);
        // One contact with force 10 gives the crate 0.2 along +x, the same as 10 × 0.02 s.
        Near(new Vector2(0.2f, 0), crate.velocity);

        belt.Interact();
        Host.Frame();
        Assert.Equal(new Vector2(-1, 0), belt.direction);
        Assert.Equal(Color.blue, Top());
        Host.Frame();
        // The expected positions are the negation of the first set, mirrored for the reversed
        // direction.
        Assert.Equal(new[] { -2.7f, -0.2f, 2.3f, 4.8f }, Dots().Select(x => (float)System.Math.Round(x, 3)));
        Host.Run(0.6f);
        belt.Interact();
        Host.Run(0.6f);
        // The first Interact was 32 + 30 frames, 1.24 s, ago, longer than time_to_change of 1 s,
        // so staying reversed means the second Interact restarted the countdown.
        Assert.Equal(new Vector2(-1, 0), belt.direction);
        Touch(belt, crate);
        // The crate's earlier +0.2 plus one reversed push of the same size nets zero.
        Assert.Equal(0f, crate.velocity.x, 4);
        Host.Run(0.5f);
        // 25 more frames put the second Interact 1.1 s back, past 1 s, so direction and colour
        // have reverted.
        Assert.Equal(new Vector2(1, 0), belt.direction);
        Assert.Equal(Color.red, Top());
    }

    [Fact]
    public void AButtonReversesTurboBeltsForTheirTime()
    {
        ButtonChecker button = null;
        TurboBeltScript turbo = null;
        Rigidbody2D crate = null;
        Level(() =>
        {
            turbo = Scene.Add<TurboBeltScript>("Turbo");
            turbo.direction = new Vector2(1, 0);
            turbo.force = 5f;
            turbo.time_to_change = 0.5f;
            button = Scene.Add<ButtonChecker>("Button");
            button.turbo_belts = new[] { turbo.gameObject };
            crate = Crate("Crate", Vector3.zero);
        });
        // A Player2 shot on the button counts a player-2 hit and reverses each linked turbo belt,
        // flipping its x scale to mirror it.
        PlayerBulletScript bullet = Scene.Shot("Player2");
        Scene.Enter(button, bullet);
        Assert.Equal(1u, checkpoint.player_2_stats.bullets_hit);
        Assert.Equal(new Vector2(-1, 0), turbo.direction);
        Assert.Equal(-1f, turbo.transform.localScale.x);
        Touch(turbo, crate);
        // Force 5 gives -0.1, half the conveyor's 0.2 for force 10.
        Near(new Vector2(-0.1f, 0), crate.velocity);
        Host.Frame();
        Assert.False(bullet);
        // 25 frames equal time_to_change of 0.5 s, after which direction and scale are restored.
        Host.Run(0.5f);
        Assert.Equal(new Vector2(1, 0), turbo.direction);
        Assert.Equal(1f, turbo.transform.localScale.x);
    }

    /// <summary>
    /// Filled by Fans: the chain, one crate near the fan at x 0 and one far over the fan at x 10.
    /// </summary>
    FanChainScript chain;
    Rigidbody2D near, far;

    void Fans()
    {
        Level(() =>
        {
            chain = Scene.Object("FanChain").AddComponent<FanChainScript>();
            chain.diftime = 0.1f;
            near = Crate("Near", new Vector3(0, 4, 0));
            far = Crate("Far", new Vector3(10, 10, 0));
            FanScript first = Fan("Fan1", 0f, near), second = Fan("Fan2", 10f, far);
            chain.targets = new[] { first.gameObject, second.gameObject };
        });
    }

    /// <summary>
    /// Adds a fan under the chain at the given x, with a reach of 10, a hover height of 3 and one
    /// target.
    /// </summary>
    FanScript Fan(string name, float x, Rigidbody2D target)
    {
        FanScript fan = Scene.Add<FanScript>(name, chain.transform);
        fan.transform.position = new Vector3(x, 0, 0);
        fan.maxdistance = 10f;
        fan.stabledistance = 3f;
        fan.forcemagnitude = 10f;
        fan.maxvel = 100f;
        fan.targets = new[] { target.gameObject };
        return fan;
    }

    [Fact]
    public void AFanChainPushesItsTargetsUpStaggeredAndFadingWithDistance()
    {
        Fans();
        far.transform.position = new Vector3(10, 4, 0);
        chain.Interact();
        Host.Run(0.04f);
        Assert.Equal(6f, near.velocity.y, 3);
        // Far's fan is staggered by diftime 0.1 s, so after two frames it has not pushed yet.
        Assert.Equal(0f, far.velocity.y);
        Assert.NotNull(GameObject.Find("FanActive(Clone)"));
        near.velocity = new Vector2(0, -4);
        far.velocity = new Vector2(0, -4);
        far.transform.position = new Vector3(10, 4, 0);
        Host.Run(0.1f);
        Assert.InRange(far.velocity.y, 14f, 15.5f);
        // Over five more frames far's fan lifts it from -4 into the 14 to 15.5 range, while near
        // keeps -4, so its fan no longer pushes.
        Assert.Equal(-4f, near.velocity.y, 3);

        far.velocity = Vector2.zero;
        far.transform.position = new Vector3(10, 10, 0);
        // Far is 10 above its fan, exactly maxdistance, and gets no push.
        chain.targets[1].GetComponent<FanScript>().Execute(0f);
        Host.Run(0.04f);
        Assert.Equal(0f, far.velocity.y);
    }

    [Fact]
    public void AnInactiveChainHoldsItsTargetsAtTheHoverHeight()
    {
        Fans();
        // With activated false the fans hold their targets at the stable height of 3.
        chain.activated = false;
        near.transform.position = new Vector3(0, 3.3f, 0);
        near.velocity = new Vector2(0, 2);
        far.transform.position = new Vector3(10, 2.8f, 0);
        Host.Frame();
        // Near at 3.3 moving up at 2 is snapped to 3 and stopped within one frame.
        Assert.Equal(new Vector3(0, 3, 0), near.transform.position);
        Assert.Equal(Vector2.zero, near.velocity);
        Host.Run(0.1f);
        Assert.Equal(Vector2.zero, near.velocity);
        Assert.Equal(new Vector3(10, 3, 0), far.transform.position);

        near.transform.position = new Vector3(0, 1, 0);
        Host.Run(0.04f);
        // Below the hover height, at y 1, near is pushed upward again.
        Assert.True(near.velocity.y > 0f);
    }

    [Fact]
    public void AFanPusherButtonRunsItsChainsOfPushers()
    {
        FanPusherButton button = null;
        Rigidbody2D crate = null;
        Level(() =>
        {
            ExecuteChain pushers = Scene.Add<ExecuteChain>("Pushers");
            Fanpusher pusher = Scene.Add<Fanpusher>("Pusher", pushers.transform);
            pusher.maxdistance = 10f;
            pusher.forcemagnitude = 10f;
            pusher.maxvel = 100f;
            crate = Crate("Crate", new Vector3(0, 5, 0));
            pusher.targets = new[] { crate.gameObject };
            pushers.targets = new[] { pusher.gameObject };
            button = Scene.Add<FanPusherButton>("Button");
            button.Fans = new[] { pushers.gameObject };
        });
        Scene.Enter(button, Scene.Shot("Player1"));
        Assert.Equal(1, button.hits);
        Assert.Equal(1u, checkpoint.player_1_stats.bullets_hit);
        Host.Run(0.04f);
        // Two frames give the crate, 5 above the pusher, an upward velocity of 5.
        Assert.Equal(5f, crate.velocity.y, 3);
    }
}
