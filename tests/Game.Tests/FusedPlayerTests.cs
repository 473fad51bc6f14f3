/*
 * Tests for the fused two-player character, each built on a floor by Level and then driven through
 * the host's fake axes, buttons and clock. Movement uses both horizontal sticks, and each jump
 * needs one press from each player. The jetpack only runs while both players hold their buttons,
 * and it uses up and refills a fuel value. The last test puts a gun and a life display on the
 * fused player to check aiming and how the particle systems show damage.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FusedPlayerTests : SceneTest
{
    /// <summary>
    /// Set by Level, or by the last test's own build, before any test reads it; the Body and
    /// Playing helpers depend on it.
    /// </summary>
    FusionPlayerControllerScript fused;

    /// <summary>
    /// Builds the scene, then steps one frame so components have run their first update before a
    /// test asserts anything.
    /// </summary>
    void Level()
    {
        Host.Build(() =>
        {
            Scene.Camera();
            // The floor's top edge sits one unit below the player's origin: centre -1.5, height 1.
            Scene.Ground("Floor", new Vector2(0, -1.5f), new Vector2(40, 1));
            fused = Scene.FusionPlayer(Vector3.zero);
        });
        Host.Frame();
    }

    Rigidbody2D Body { get { return fused.GetComponent<Rigidbody2D>(); } }
    bool Playing(string clip) { return fused.GetComponent<AudioController>().IsPlaying(clip); }

    /// <summary>
    /// Both stick axes are set before the frame, so the controller reads the pair together in one
    /// update.
    /// </summary>
    void Sticks(float p1, float p2)
    {
        Host.SetAxis("HorizontalPlayer1", p1);
        Host.SetAxis("HorizontalPlayer2", p2);
        Host.Frame();
    }

    [Fact]
    public void TheFusedPlayerMovesOnAgreedSticksJumpsOnSyncedPressesAndFliesOnItsJetpack()
    {
        Level();
        Sticks(0.7f, 1f);
        // Both sticks point right, so the slower one (0.7) becomes the shared stick value.
        Assert.Equal(0.7f, fused.hStick);
        // Only Player 1's stick is the slower one here, and only its movement child is expected to
        // be switched on.
        Assert.True(fused.transform.Find("P1_Movement").gameObject.activeSelf);
        Host.Run(0.5f);
        Assert.True(Body.velocity.x > 0.1f);
        // The sticks now disagree in sign, so the shared value drops to zero.
        Sticks(0.7f, -1f);
        Assert.Equal(0f, fused.hStick);
        Sticks(0f, 0f);
        // Velocity is zeroed so the jump checks below measure only what the jump adds.
        Body.velocity = Vector2.zero;

        // A press held for exactly one frame by Player 1 alone; the button is released again
        // before any other player input.
        Host.SetButton("JetPackPlayer1", true);
        Host.Frame();
        Host.SetButton("JetPackPlayer1", false);
        // One press on its own is only a try: the try sound plays and the jump light goes to 8,
        // but no jump starts yet.
        Assert.True(Playing("FusionTryJump"));
        Assert.Equal(8f, fused.transform.Find("JumpLight").GetComponent<Light>().intensity, 3);
        Host.Run(0.3f);
        // Player 2 presses 0.3 s after Player 1, which is inside the window, so the pair counts as
        // a synced jump.
        Scene.Press("JetPackPlayer2");
        Assert.True(fused.jump);
        Host.Run(0.2f);
        Assert.True(Body.velocity.y > 1f);
        Assert.False(fused.grounded);

        Body.velocity = Vector2.zero;
        // Both jetpack buttons are held down together and kept down, unlike the one-frame jump
        // presses.
        Host.SetButton("JetPackPlayer1", true);
        Host.SetButton("JetPackPlayer2", true);
        Host.Run(0.1f);
        // After 0.1 s of burning the fuel reads 6; after 0.1 s released it has refilled to 7.
        Assert.Equal(6f, fused.jetpackfuel);
        Assert.True(Body.velocity.y > 0f);
        Assert.True(fused.transform.Find("JetPack").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(Playing("Jetpack"));
        Host.SetButton("JetPackPlayer1", false);
        Host.SetButton("JetPackPlayer2", false);
        Host.Run(0.1f);
        Assert.False(Playing("Jetpack"));
        Assert.Equal(7f, fused.jetpackfuel);
    }

    [Fact]
    public void PressesCountAsSyncedOnlyWithinTheWindowAndOnlyOnce()
    {
        // Player 1 holds the button and Player 2 presses 1.1 s later. That gap is outside the
        // window, so no jump.
        Level();
        Host.SetButton("JetPackPlayer1", true);
        Host.Frame();
        Host.Run(1.1f);
        Host.SetButton("JetPackPlayer2", true);
        Host.Frame();
        Assert.False(fused.jump);
        Host.SetButton("JetPackPlayer1", false);
        Host.SetButton("JetPackPlayer2", false);
        Host.Frame();
        // Player 2's press was only a frame or two ago, so this press by Player 1 does fall inside
        // the window.
        Scene.Press("JetPackPlayer1");
        Assert.True(fused.jump);
        // A second press by Player 1 does not pair again with Player 2's press, which has already
        // been used. After 1.6 s the jump flag is clear again.
        Scene.Press("JetPackPlayer1");
        Host.Run(1.6f);
        Assert.False(fused.jump);
    }

    [Fact]
    public void TheSlowerOfTwoAgreeingSticksSetsTheSpeed()
    {
        Level();
        // When both sticks point the same way, the one with the smaller magnitude wins, in either
        // direction: -0.5 beats -0.9, and 0.4 beats 0.9.
        Sticks(-0.5f, -0.9f);
        Assert.Equal(-0.5f, fused.hStick);
        Sticks(0.9f, 0.4f);
        Assert.Equal(0.4f, fused.hStick);
        // A stick at rest counts as disagreeing, so the speed becomes zero and Player 1's movement
        // child is switched off.
        Sticks(0f, 0.9f);
        Assert.Equal(0f, fused.hStick);
        Assert.False(fused.transform.Find("P1_Movement").gameObject.activeSelf);
    }

    [Fact]
    public void TheJetpackRunsDryAndStaysOffUntilRefilledAboveItsMinimum()
    {
        Level();
        // Placed high in the air with no floor under it, so the 0.3 s fall leaves the jetpack free
        // to fire.
        fused.transform.position = new Vector3(0, 50, 0);
        Host.Run(0.3f);
        // Three units of fuel with a threshold of 2, so the drain runs the tank dry within the
        // first 0.1 s.
        fused.jetpackfuel = 3f;
        fused.jetpackMinFuelToUse = 2f;
        Host.SetButton("JetPackPlayer1", true);
        Host.SetButton("JetPackPlayer2", true);
        Host.Run(0.1f);
        Assert.Equal(0f, fused.jetpackfuel);
        Assert.False(fused.jetpackActive);
        // Fuel is refilling but sits exactly at the minimum of 2, and the jetpack stays off. It
        // comes back on only once the fuel has gone past 2.
        Host.Run(0.08f);
        Assert.Equal(2f, fused.jetpackfuel);
        Assert.False(fused.jetpackActive);
        Host.Run(0.02f);
        Assert.True(fused.jetpackActive);
        Host.Run(0.1f);
        Assert.Equal(5f, fused.jetpackfuel);

        // The buttons are released for one frame and held again, which starts a new burn from the
        // fuel left over.
        Host.SetButton("JetPackPlayer1", false);
        Host.SetButton("JetPackPlayer2", false);
        Host.Frame();
        Host.SetButton("JetPackPlayer1", true);
        Host.SetButton("JetPackPlayer2", true);
        Host.Run(0.06f);
        Assert.Equal(4f, fused.jetpackfuel);
    }

    [Fact]
    public void FusionShootFiresAlongEachPlayersAimAndLifeShowsAsParticleSize()
    {
        FusionShoot gun = null;
        FusionPlayerLifeScript life = null;
        // Builds a separate scene: no floor, and a gun named GunP1 parented to the fused player
        // and bound to Player 1.
        Host.Build(() =>
        {
            Scene.Camera();
            fused = Scene.FusionPlayer(Vector3.zero);
            GameObject g = Scene.Object("GunP1", fused.transform);
            Scene.Sound(g, "Shot_01");
            g.AddComponent<AudioController>();
            gun = g.AddComponent<FusionShoot>();
            gun.playername = "Player1";
            gun.bullet = Scene.Bullet();
            gun.bulletSpeed = 30f;
            gun.shootDelay = 1f;
            life = fused.gameObject.AddComponent<FusionPlayerLifeScript>();
            life.maxLife_ = 10;
            life.GreenPS = Scene.Add<MeshRenderer>("Green").gameObject.AddComponent<ParticleSystem>();
            life.RedPS = Scene.Add<MeshRenderer>("Red").gameObject.AddComponent<ParticleSystem>();
        });
        // An axis value of -1 on Player 1's right stick aims straight up. The bullet spawns at (0,
        // 10, 0) and moves at bulletSpeed, giving (0, 30).
        Host.SetAxis("VerticalPlayer1RStick", -1f);
        Host.Frame();
        GameObject bullet = GameObject.FindGameObjectsWithTag("PlayerBullet").Single();
        Near(new Vector3(0, 10, 0), bullet.transform.position);
        Near(new Vector2(0, 30), bullet.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal("Player1", bullet.GetComponent<PlayerBulletScript>().shooter);
        // Player 2 aims as well, but with the gun bound to Player 1 and a one-second shootDelay,
        // still only one bullet exists 0.5 s later.
        Host.SetAxis("VerticalPlayer2RStick", -1f);
        Host.Run(0.5f);
        Assert.Single(GameObject.FindGameObjectsWithTag("PlayerBullet"));

        // At full life the green system's size is 15. Six hits take it to 3, which is 2 per hit in
        // this setup.
        Assert.Equal(15f, life.GreenPS.startSize, 3);
        for (int i = 0; i < 6; i++) life.Hit();
        Assert.True(life.GreenPS.GetComponent<Renderer>().enabled);
        Assert.Equal(3f, life.GreenPS.startSize, 3);
        // The seventh hit switches from green to red: green is hidden with size 0, and red appears
        // at size 1.
        life.Hit();
        Assert.False(life.GreenPS.GetComponent<Renderer>().enabled);
        Assert.True(life.RedPS.GetComponent<Renderer>().enabled);
        Assert.Equal(1f, life.RedPS.startSize, 3);
        Assert.Equal(0f, life.GreenPS.startSize);
        // Five more hits leave life at zero and red at size 6.
        for (int i = 0; i < 5; i++) life.Hit();
        Assert.Equal(0, life.life_);
        Assert.Equal(6f, life.RedPS.startSize, 3);
    }
}
