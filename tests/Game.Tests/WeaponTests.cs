/*
 * Exercises a two-player weapon setup in a built scene. Level places both players, gives Player1
 * the gun with a Shoot component firing red bullets at most every 0.5 s, and adds a gun visual
 * with a trail. Each test calls Level first, then drives input, time and frames through Host and
 * checks positions, flags and bullet lifetimes. Values are asserted only after the frame that
 * should change them, so the order of frames matters.
 */
using UnityEngine;
using Xunit;

public class WeaponTests : SceneTest
{
    PlayerControllerScript p1, p2;
    GameObject transferGun;
    Shoot gun;

    void Level()
    {
        Host.Build(() =>
        {
            Scene.Camera();
            checkpoint = Scene.Checkpoint("Start", Scene.Object("Section").transform, initial: true);
            p1 = Scene.Player("Player1", Vector3.zero);
            p2 = Scene.Player("Player2", new Vector3(6, 0, 0));
            // Player2 starts unarmed, so the weapon-change and visual tests begin with Player1
            // holding the gun.
            p2.gotWeapon = false;
            p1.gameObject.AddComponent<Gun3DBehavior>();
            transferGun = Scene.Add<TrailRenderer>("TransferGun").gameObject;
            transferGun.AddComponent<GunVisualScript>();
            gun = p1.transform.Find("Gun").gameObject.AddComponent<Shoot>();
            gun.bullet = Scene.Bullet();
            gun.bulletColor = Color.red;
            gun.shootDelay = 0.5f;
        });
        // This one frame lets the built components start before any test reads their state.
        Host.Frame();
    }

    [Fact]
    public void WeaponChangeTakesTheGunFromTheOtherPlayerAndTheGunFollowsIt()
    {
        Level();
        Assert.True(p1.transform.Find("Gun").gameObject.activeSelf);
        Assert.False(p2.transform.Find("TargetRotator").gameObject.activeSelf);
        Assert.Equal(Vector3.zero, transferGun.transform.position);

        // Player1 already holds the gun, so its own change press leaves it armed.
        Scene.Press("WeaponChangePlayer1");
        Assert.True(p1.gotWeapon);
        Assert.False(p2.gotWeapon);

        Scene.Press("WeaponChangePlayer2");
        Assert.False(p1.gotWeapon);
        Assert.True(p2.gotWeapon);
        Assert.False(p1.transform.Find("Gun").gameObject.activeSelf);
        Assert.True(p2.transform.Find("Gun").gameObject.activeSelf);
        // The visual moves to its new holder at once, and its trail time stays at zero.
        Near(p2.transform.position, transferGun.transform.position);
        Assert.Equal(0f, transferGun.GetComponent<TrailRenderer>().time);
    }

    [Fact]
    public void TheGunVisualClosesInOnItsHolderInSteps()
    {
        Level();
        p1.gotWeapon = false;
        // After the next frame the visual sits halfway at 10. It then reaches 15, overshoots to
        // 21.25 and settles at 20. Its trail time is 0.1 while moving and 0 once settled.
        p2.transform.position = new Vector3(20, 0, 0);
        Host.Frame();
        Assert.Equal(10f, transferGun.transform.position.x, 3);
        Assert.Equal(0.1f, transferGun.GetComponent<TrailRenderer>().time);
        Host.Frame();
        Assert.Equal(15f, transferGun.transform.position.x, 3);
        Host.Frame();
        Assert.Equal(21.25f, transferGun.transform.position.x, 3);
        Host.Frame();
        Assert.Equal(20f, transferGun.transform.position.x, 3);
        Assert.Equal(0f, transferGun.GetComponent<TrailRenderer>().time);
    }

    [Fact]
    public void TheTargetSpinsOneWayOrTheOtherByAim()
    {
        Level();
        Transform target = p1.transform.Find("TargetRotator/Target");
        Host.Frame();
        Assert.Equal(20f, target.localEulerAngles.y, 2);
        Host.SetAxis("VerticalPlayer1", 1f);
        // Holding up aim for 0.04 s sets shootPosition to 3, yet the target's y angle still reads
        // 20.
        Host.Run(0.04f);
        Assert.Equal(3, p1.shootPosition);
        Assert.Equal(20f, target.localEulerAngles.y, 2);
    }

    /// <summary>
    /// Bullets are found by tag, so the count covers every live player bullet in the scene.
    /// </summary>
    static GameObject[] Bullets() { return GameObject.FindGameObjectsWithTag("PlayerBullet"); }

    [Fact]
    public void ShootFiresColouredBulletsAlongTheAimAtMostOncePerDelay()
    {
        Level();
        Host.SetAxis("ShootPlayer1", 1f);
        Host.Frame();
        GameObject bullet = Assert.Single(Bullets());
        // The first bullet spawns 0.8 ahead of Player1 and moves at 25 along the aim.
        Assert.Equal(new Vector3(0.8f, 0, 0), bullet.transform.position);
        Assert.Equal(new Vector2(25, 0), bullet.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(Color.red, bullet.transform.Find("Body3D").GetComponent<MeshRenderer>().material.color);
        Assert.Equal("Player1", bullet.GetComponent<PlayerBulletScript>().shooter);
        Assert.True(gun.GetComponent<AudioSource>().isPlaying);

        Host.SetAxis("VerticalPlayer1", -1f);
        // With a 0.5 s delay, 0.3 s adds no shot and 0.6 s adds exactly one. Down aim gives the
        // second bullet velocity (0, 25) and a 90 degree turn.
        Host.Run(0.3f);
        Assert.Single(Bullets());
        Host.Run(0.3f);
        Assert.Equal(2, Bullets().Length);
        Assert.Equal(new Vector2(0, 25), Bullets()[1].GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(90f, Bullets()[1].transform.eulerAngles.z, 3);
    }

    static GameObject Fire()
    {
        // Waiting out the 0.5 s delay first makes each call fire exactly one shot. Index 0 is the
        // new bullet because the test's earlier bullets are removed before each call.
        Host.Run(0.5f);
        Host.SetAxis("ShootPlayer1", 1f);
        Host.Frame();
        Host.SetAxis("ShootPlayer1", 0f);
        return Bullets()[0];
    }

    [Fact]
    public void ABulletLeavingViewOrHittingGroundIsAMissAndFarAwayItJustGoes()
    {
        Level();
        GameObject bullet = Fire();
        Host.Frame();
        Assert.True(bullet.transform.position.x > 0.8f);
        Host.SetVisible(bullet.transform.GetChild(0).GetComponent<Renderer>(), false);
        Host.Frame();
        // A destroyed Unity object compares as false, so this confirms the bullet was removed.
        Assert.False(bullet);
        Assert.Equal(1u, checkpoint.player_1_stats.bullets_missed);

        bullet = Fire();
        // A ground hit counts as a miss and leaves green sparks turned 180 degrees.
        Scene.Enter(bullet.transform, Scene.Ground("Wall", new Vector2(5, 0), new Vector2(1, 5)).transform);
        Host.Frame();
        Assert.False(bullet);
        Assert.Equal(2u, checkpoint.player_1_stats.bullets_missed);
        GameObject sparks = GameObject.Find("BulletSparks(Clone)");
        Assert.Equal(180f, sparks.transform.eulerAngles.z, 3);
        Assert.Equal(Color.green, sparks.GetComponent<Renderer>().material.color);

        bullet = Fire();
        // Far from the player, the bullet is removed without adding a miss.
        bullet.transform.position = new Vector3(400, 0, 0);
        Host.Frame();
        Assert.False(bullet);
        Assert.Equal(2u, checkpoint.player_1_stats.bullets_missed);
    }
}
