/*
 * Tests for merging two players into the single fused character. Each player stands on a fusion
 * pad and both X buttons are held. The master fusioner then plays its effects, hides the separate
 * players and the transfer gun, and turns on the fused player at the spawner. The timings asserted
 * are 1 s before the spawner particles start, 2.5 s before the players disappear, and 3.5 s before
 * the fused player appears.
 */
using UnityEngine;
using Xunit;

public class FusionTests : SceneTest
{
    PlayerControllerScript p1, p2;
    MasterFusionerScript master;
    FusionPlayerControllerScript fused;
    CameraScript cam;
    GameObject transferGun;

    void Level()
    {
        // The fused player is created inactive, and the master only holds a reference to it; the
        // master is what later turns it on.
        Host.Build(() =>
        {
            cam = Scene.Camera();
            cam.ViewOffset = 5f;
            p1 = Scene.Player("Player1", Vector3.zero);
            p2 = Scene.Player("Player2", new Vector3(6, 0, 0));
            transferGun = Scene.Object("TransferGun");
            master = Scene.Object("Fusioner").AddComponent<MasterFusionerScript>();
            Scene.Sound(master.gameObject, "StartFusioning");
            Scene.Sound(master.gameObject, "Fusioning");
            master.gameObject.AddComponent<AudioController>();
            foreach (string pad in new[] { "Fusioner1", "Fusioner2" })
                Scene.Add<ParticleSystem>("FusionParticles", Scene.Add<FusionerScript>(pad, master.transform).transform);
            GameObject spawner = Scene.Add<FusionSpawnerScript>("FusionSpawner", master.transform).gameObject;
            spawner.transform.position = new Vector3(30, 5, 0);
            // The spawner's particles are started here, yet the first test expects them stopped
            // after the first frame, so the master's setup must stop them.
            Scene.Add<ParticleSystem>("FusionParticles", spawner.transform).Play();
            fused = Scene.FusionPlayer(Vector3.zero, active: false);
            master.FusionPlayer = fused.gameObject;
        });
        Host.Frame();
    }

    /// <summary>
    /// Looks up the FusionParticles child under a pad or the spawner by path.
    /// </summary>
    ParticleSystem Particles(string child) { return master.transform.Find(child + "/FusionParticles").GetComponent<ParticleSystem>(); }

    void HoldX(bool held)
    {
        Host.SetButton("XPlayer1", held);
        Host.SetButton("XPlayer2", held);
        Host.Frame();
    }

    [Fact]
    public void BothPadsAndBothXButtonsFuseThePlayersIntoTheFusedPlayerThatTheCameraFollows()
    {
        Level();
        Assert.False(Particles("FusionSpawner").isPlaying);
        Scene.Enter(master.transform.Find("Fusioner1"), p1);
        HoldX(true);
        // One occupied pad is not enough, so the pad's particles stay off even with both X buttons
        // held.
        Assert.False(Particles("Fusioner1").isPlaying);

        Scene.Enter(master.transform.Find("Fusioner2"), p2);
        HoldX(true);
        Assert.True(Particles("Fusioner1").isPlaying && Particles("Fusioner2").isPlaying);
        Assert.True(p1.isFusioning && p2.isFusioning);
        Assert.True(master.GetComponent<AudioController>().IsPlaying("Fusioning"));
        // Releasing X after fusion has started does not abort it.
        HoldX(false);

        Host.Run(1f);
        Assert.True(Particles("FusionSpawner").isPlaying);
        Host.Run(1.5f);
        Assert.False(p1.gameObject.activeSelf || p2.gameObject.activeSelf || transferGun.activeSelf);
        Assert.False(fused.gameObject.activeSelf);
        Host.Run(1f);
        Assert.True(fused.gameObject.activeSelf);
        // The fused player appears exactly at the spawner's position of (30, 5, 0).
        Assert.Equal(new Vector3(30, 5, 0), fused.transform.position);
        Assert.Equal(new Vector3(1960, -10, 37), GameObject.Find("HowToPlay2(Clone)").transform.position);
        Host.Run(3f);
        // After 3 s the camera has settled on the fused player's x of 30 plus the ViewOffset of 5,
        // which gives 35.
        Assert.Equal(35f, cam.transform.position.x, 1);
    }

    [Fact]
    public void AnOffCancelsTheFusionUntilThePadIsOnAgain()
    {
        Level();
        Transform pad1 = master.transform.Find("Fusioner1"), pad2 = master.transform.Find("Fusioner2");
        Scene.Enter(pad1, p1);
        Scene.Enter(pad2, p2);
        // Player 2 leaving the pad lowers the master's activated count back to 1 before X is
        // pressed.
        Scene.Exit(pad2, p2);
        HoldX(true);
        Assert.False(p1.isFusioning);
        Assert.Equal(1, master.activated);
        // X is still held from HoldX, so putting Player 2 back on the pad starts the fusion on the
        // next frame.
        Scene.Enter(pad2, p2);
        Host.Frame();
        Assert.True(p1.isFusioning);
    }
}
