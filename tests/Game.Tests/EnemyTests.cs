/*
 * Puts enemies against a live player: HealthScript hits, the kamikaze's warm-up and charge, the
 * firing rules of three turret types, enemy bullets, mines, explosions and clean-up scripts.
 * Enemies builds each scene around Player1 at the origin and a death splash with a 10 s delay, so
 * a killed player stays dying for the whole test. RunTo takes absolute Time.time values, so each
 * step is a point on one clock.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : SceneTest
{
    PlayerControllerScript player;

    /// <summary>
    /// The build callback runs after the player and splash are created, so the caller's objects can
    /// find them.
    /// </summary>
    void Enemies(System.Action build)
    {
        Level(() =>
        {
            player = Scene.Player("Player1", Vector3.zero);
            Scene.Add<PlayerDeathScript>("DeathSplash").death_to_restart_delay = 10f;
            build();
        });
    }

    /// <summary>
    /// Places a kamikaze at x with a 3 s wait, a Body3D mesh to colour and a Rigidbody2D to move,
    /// and returns it once the scene is built.
    /// </summary>
    KamikazeScript Kamikaze(float x)
    {
        KamikazeScript kamikaze = null;
        Enemies(() =>
        {
            kamikaze = Scene.Add<KamikazeScript>("Kamikaze");
            kamikaze.transform.position = new Vector3(x, 0, 0);
            kamikaze.timeToWait = 3f;
            Scene.Add<MeshRenderer>("Body3D", kamikaze.transform);
            kamikaze.gameObject.AddComponent<Rigidbody2D>();
        });
        return kamikaze;
    }

    /// <summary>
    /// Makes a tagged bullet with a rigidbody and a Body3D child and marks it as a prefab through
    /// Host.MarkPrefab, so the tests can count the clones a turret fires by their tag.
    /// </summary>
    static GameObject Bullet(string tag)
    {
        GameObject bullet = Scene.Add<Rigidbody2D>("Bullet", null).gameObject;
        bullet.tag = tag;
        Scene.Object("Body3D", bullet.transform);
        return Host.MarkPrefab(bullet);
    }

    /// <summary>
    /// Runs for the gap between the target time and the current time.
    /// </summary>
    static void RunTo(float time) { Host.Run(time - Time.time); }

    static GameObject[] Tagged(string tag) { return GameObject.FindGameObjectsWithTag(tag); }

    [Fact]
    public void HealthFlashesOnEachHitDiesAtZeroWithItsExplosionAndDiesToAnExplosion()
    {
        HealthScript turret = null, kamikaze = null;
        Enemies(() =>
        {
            turret = Scene.Object("Turret").AddComponent<HealthScript>();
            Scene.Add<MeshRenderer>("Body3D", Scene.Object("TurretBody", turret.transform).transform).material.color = Color.white;
            turret.hitAmout = 2;
            turret.explode = true;
            kamikaze = Scene.Object("Kamikaze").AddComponent<KamikazeScript>().gameObject.AddComponent<HealthScript>();
            Scene.Add<MeshRenderer>("Body3D", kamikaze.transform);
            kamikaze.gameObject.AddComponent<Rigidbody2D>();
        });
        Material core = turret.transform.Find("TurretBody/Body3D").GetComponent<Renderer>().material;
        PlayerBulletScript bullet = Scene.Shot("Player1");
        // A Player1 shot flashes the turret body blue, counts a hit in Player1's stats and plays
        // an explosion sound. The shot is gone by the next frame, and the flash ends within 0.1 s.
        Scene.Enter(turret, bullet);
        Assert.Equal(Color.blue, core.color);
        Assert.Equal(1u, checkpoint.player_1_stats.bullets_hit);
        Assert.NotNull(GameObject.Find("ExplosionSound(Clone)"));
        Host.Frame();
        Assert.False(bullet);
        Host.Run(0.1f);
        Assert.Equal(Color.white, core.color);

        turret.transform.position = new Vector3(4, 2, 0);
        // hitAmout is 2, so the second hit destroys the turret. With explode set, the explosion
        // appears at the turret's last position, (4, 2, 0).
        Scene.Enter(turret, Scene.Shot("Player1"));
        Host.Frame();
        Assert.False(turret);
        Assert.Equal(new Vector3(4, 2, 0), GameObject.Find("Explosion(Clone)").transform.position);

        // A Player2 shot flashes the body yellow instead of blue.
        Scene.Enter(kamikaze, Scene.Shot("Player2"));
        Assert.Equal(Color.yellow, kamikaze.transform.Find("Body3D").GetComponent<Renderer>().material.color);
        GameObject blast = Scene.Object("Blast", tag: "Explosion");
        blast.AddComponent<CircleCollider2D>();
        // An object tagged Explosion entering the trigger kills the kamikaze.
        Scene.Enter(kamikaze, blast.transform);
        Host.Frame();
        Assert.False(kamikaze);
        Assert.Single(Tagged("Untagged"), g => g.name == "Explosion(Clone)");
    }

    [Fact]
    public void TheKamikazeWarmsUpChargesThePlayerRestsAndKillsOnTouch()
    {
        KamikazeScript kamikaze = Kamikaze(10f);
        Material body = kamikaze.transform.Find("Body3D").GetComponent<Renderer>().material;
        // At 1.5 s, half of the 3 s wait, the body is half way from blue to red.
        Host.Run(1.5f);
        Assert.Equal(0.5f, body.color.r, 1);
        Assert.Equal(0.5f, body.color.b, 1);
        // At 3.1 s the wait is over: the body is fully red and moving left, toward the player at
        // the origin. By 5.1 s it has faded back to nearly blue.
        Host.Run(1.6f);
        Assert.Equal(Color.red, body.color);
        Assert.True(kamikaze.GetComponent<Rigidbody2D>().velocity.x < -0.5f);
        Host.Run(2f);
        Assert.True(body.color.b > 0.95f && body.color.r < 0.05f);

        Scene.Enter(kamikaze, player);
        Assert.True(player.dying);
        // With the player destroyed, the velocity still changes by more than 10 between 7.9 and
        // 8.5 s.
        Object.Destroy(player.gameObject);
        RunTo(7.9f);
        Vector2 coasting = kamikaze.GetComponent<Rigidbody2D>().velocity;
        RunTo(8.5f);
        Assert.True((kamikaze.GetComponent<Rigidbody2D>().velocity - coasting).magnitude > 10f);
    }

    [Fact]
    public void TheKamikazeIdlesFarFromTheCamera()
    {
        // Placed at x 500, it is still inactive, blue and at rest after more than its 3 s wait.
        KamikazeScript kamikaze = Kamikaze(500f);
        Host.Run(4f);
        Assert.False(kamikaze.activated);
        Assert.Equal(Color.blue, kamikaze.transform.Find("Body3D").GetComponent<Renderer>().material.color);
        Assert.Equal(Vector2.zero, kamikaze.GetComponent<Rigidbody2D>().velocity);
    }

    [Fact]
    public void TurretsFireOnCadenceOncePerGunPassAndWhenShootersLineUp()
    {
        Turret turret = null;
        TurretScript spinner = null;
        RotatingEnemyScript rotating = null;
        Enemies(() =>
        {
            turret = Scene.Add<Turret>("Cannon");
            turret.Bullet = Bullet("EnemyBullet");
            turret.cadence = 0.5f;
            turret.velDir = new Vector2(-1, 0);
            turret.BulletVel = 10f;
            spinner = Scene.Add<TurretScript>("Spinner");
            spinner.transform.position = new Vector3(0, 20, 0);
            spinner.Bullet = Bullet("Boss2Stuff");
            Scene.Object("Gun", spinner.transform).transform.localPosition = new Vector3(0, 0, 1);
            rotating = Scene.Add<RotatingEnemyScript>("RotatingEnemy");
            rotating.transform.position = new Vector3(0, -20, 0);
            rotating.Bullet = Bullet("Explosion");
            rotating.spawner = 2;
            Scene.Object("Shooter", Scene.Object("Center", rotating.transform).transform).transform.localPosition = new Vector3(1, 0, 0);
            Scene.Object("Gun", Scene.Object("Guns", rotating.transform).transform).transform.localPosition = new Vector3(3, 0, 0);
        });
        // The cannon's first shot comes between 0.5 and 0.6 s, and its second by 1.1 s, one
        // cadence of 0.5 later. The velocity is velDir scaled by BulletVel: (-1, 0) × 10.
        RunTo(0.5f);
        Assert.Empty(Tagged("EnemyBullet"));
        RunTo(0.6f);
        GameObject shot = Assert.Single(Tagged("EnemyBullet"));
        Assert.Equal(new Vector2(-10, 0), shot.GetComponent<Rigidbody2D>().velocity);
        RunTo(1.1f);
        Assert.Equal(2, Tagged("EnemyBullet").Length);
        // The spinner fires one shot between 2.6 and 2.8 s at about (-15, 0). It fires no more by
        // 3.5 s and a second shot by 6.5 s.
        RunTo(2.6f);
        Assert.Empty(Tagged("Boss2Stuff"));
        RunTo(2.8f);
        GameObject spun = Assert.Single(Tagged("Boss2Stuff"));
        Near(new Vector2(-15, 0), spun.GetComponent<Rigidbody2D>().velocity);
        RunTo(3.5f);
        Assert.Single(Tagged("Boss2Stuff"));
        Assert.Empty(Tagged("Explosion"));
        // The rotating enemy fires between 3.5 and 3.7 s at speed 15, and the bullet starts about
        // 3 from its centre, the radius of its Gun.
        RunTo(3.7f);
        GameObject aligned = Assert.Single(Tagged("Explosion"));
        Assert.Equal(15f, aligned.GetComponent<Rigidbody2D>().velocity.magnitude, 3);
        Assert.InRange(Vector3.Distance(rotating.transform.position, aligned.transform.position), 3f, 5f);
        RunTo(6.5f);
        Assert.Equal(2, Tagged("Boss2Stuff").Length);
        Assert.True(rotating);
        // With spawner 2, the rotating enemy is gone once its second shot is out, by 7.4 s.
        RunTo(7.4f);
        Assert.Equal(2, Tagged("Explosion").Length);
        Assert.False(rotating);
    }

    [Fact]
    public void EnemyBulletsKillClashWithPlayerBulletsAndBurst()
    {
        NormalBulletScript[] shots = null;
        Enemies(() =>
        {
            // Four enemy bullets move right at speed 1, each with a Body3D and its own spark
            // prefab.
            shots = Enumerable.Range(0, 4).Select(i =>
            {
                NormalBulletScript s = Scene.Add<Rigidbody2D>("EnemyBullet").gameObject.AddComponent<NormalBulletScript>();
                s.GetComponent<Rigidbody2D>().velocity = new Vector2(1, 0);
                Scene.Object("Body3D", s.transform);
                s.particle = Scene.Sparks("EnemySparks");
                return s;
            }).ToArray();
        });
        PlayerBulletScript mine = Scene.Shot("Player2");
        // A Player2 shot hitting an enemy bullet counts a hit for Player2, plays the clash sound
        // and leaves two spark clones.
        Scene.Enter(shots[0], mine);
        Assert.Equal(1u, checkpoint.player_2_stats.bullets_hit);
        Assert.NotNull(GameObject.Find("BulletsCollide(Clone)"));
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Untagged").Count(g => g.name.EndsWith("Sparks(Clone)")));
        // Hitting ground emits sparks turned 180° about z, against the bullet's rightward motion,
        // and tinted magenta.
        Scene.Enter(shots[1], Scene.Ground("Floor", Vector2.zero, new Vector2(1, 1)).transform);
        Assert.Equal(180f, GameObject.Find("EnemySparks(Clone)").transform.eulerAngles.z, 3);
        Assert.Equal(Color.magenta, GameObject.Find("EnemySparks(Clone)").GetComponent<Renderer>().material.color);
        // Leaving view destroys the bullet.
        shots[2].SendMessage("OnBecameInvisible", null);
        Scene.Enter(shots[3], player);
        // A second touch on the dying player adds no second death_bullet count.
        Scene.Enter(shots[3], player);
        Host.Frame();
        // The other bullets and the player's shot are gone, but the bullet that killed the player
        // survives the hit.
        Assert.False(shots[0] || shots[1] || shots[2] || mine);
        Assert.True(shots[3]);
        Assert.True(player.dying);
        Assert.Equal(1u, checkpoint.player_1_stats.death_bullet);
        // Moved up to y 400, that bullet is destroyed on the next frame.
        shots[3].transform.position = new Vector3(0, 400, 0);
        Host.Frame();
        Assert.False(shots[3]);
    }

    [Fact]
    public void MinesExplosionsAndCleanupsDoTheirPart()
    {
        MineScript[] mines = null;
        ExpandExplosion blast = null, wide = null;
        GameObject parent = null;
        SoundAfterDeath sound = null;
        Enemies(() =>
        {
            mines = new[] { "Mine1", "Mine2", "Mine3" }.Select(n => Scene.Add<MineScript>(n)).ToArray();
            blast = Scene.Add<ExpandExplosion>("Blast");
            blast.time = 0.1f;
            wide = Scene.Add<ExpandExplosion>("WideBlast");
            wide.time = 0.1f;
            wide.ExplosionXMax = 12f;
            wide.ExplosionYMax = 5f;
            parent = Scene.Object("Cannon");
            Scene.Add<DestroyOutOfCameraScript>("Body", parent.transform);
            sound = Scene.Add<AudioSource>("Boom").gameObject.AddComponent<SoundAfterDeath>();
            sound.transform.position = new Vector3(100, 0, 0);
            sound.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Test");
        });
        // After the build frame the first mine is expected at x -3, and the sound source's volume
        // at 0.88.
        Assert.Equal(-3f, mines[0].transform.position.x, 3);
        Assert.Equal(0.88f, sound.GetComponent<AudioSource>().volume, 3);
        // Ground, the player and a player shot each set off a mine. The touched player dies, and
        // each mine leaves an ExplosionSound clone.
        Scene.Enter(mines[0], Scene.Ground("Floor", Vector2.zero, new Vector2(1, 1)).transform);
        Scene.Enter(mines[1], player);
        Scene.Enter(mines[2], Scene.Shot("Player1"));
        Assert.True(player.dying);
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Untagged").Count(g => g.name == "ExplosionSound(Clone)"));
        // A DestroyOutOfCameraScript body leaving view removes its parent Cannon. The
        // SoundAfterDeath placed at x 100 is also gone after this frame.
        parent.transform.Find("Body").SendMessage("OnBecameInvisible", null);
        Host.Frame();
        Assert.False(mines[0] || mines[1] || mines[2] || parent || sound);
        // By now the blast has grown to 3.66 high. It outlasts 0.8 s, but both blasts are gone by
        // 1.2 s.
        Assert.Equal(3.66f, blast.transform.localScale.y, 3);
        Host.Run(0.8f);
        Assert.True(blast);
        Host.Run(0.4f);
        Assert.False(blast || wide);
    }
}
