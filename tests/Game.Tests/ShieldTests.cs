/*
 * Checks the shield pickup and its timer. With two players, the item shields the player who did
 * not touch it: that shield shrinks and fades as its time runs down, loses time when it blocks an
 * enemy bullet, and switches off at zero. With one player, the player who touches it gets the
 * shield, and a repeat Activate leaves the time unchanged.
 */
using UnityEngine;
using Xunit;

public class ShieldTests : SceneTest
{
    PlayerControllerScript p1, p2;
    ShieldItemScript item;

    /// <summary>
    /// Builds one or two players and a loose shield item. Player2 starts 6 units to the right.
    /// </summary>
    void Level(bool two)
    {
        Host.Build(() =>
        {
            Scene.Camera();
            p1 = Scene.Player("Player1", Vector3.zero);
            if (two) p2 = Scene.Player("Player2", new Vector3(6, 0, 0));
            item = Scene.Object("ShieldItem").AddComponent<ShieldItemScript>();
        });
        Host.Frame();
    }

    static Transform Shield(PlayerControllerScript p) { return p.transform.Find("Shield"); }

    [Fact]
    public void TheItemShieldsTheOtherPlayerWhoseShieldShrinksFadesAndRunsOut()
    {
        Level(two: true);
        Assert.False(Shield(p2).gameObject.activeSelf);
        // Player1 touches the item, but the checks that follow expect Player2 to get the shield.
        Scene.Enter(item, p1);
        Host.Frame();
        Assert.False(item);
        Assert.NotNull(GameObject.Find("PickShield(Clone)"));
        ShieldScript shield = p2.GetComponent<ShieldScript>();
        Assert.True(shield.active_ && Shield(p2).gameObject.activeSelf);
        Assert.False(p1.GetComponent<ShieldScript>().active_);
        Assert.Equal(new Vector3(0, 1, 0), Shield(p2).Find("Body3D").GetComponent<Rigidbody>().angularVelocity);

        Host.Run(4.98f);
        Assert.Equal(5f, shield.timeLeft, 3);
        Assert.Equal(3.85f, Shield(p2).Find("Body3D").localScale.x, 3);
        Assert.Equal(1.925f, Shield(p2).GetComponent<CircleCollider2D>().radius, 3);
        Assert.InRange(Shield(p2).Find("Body3D").GetComponent<MeshRenderer>().material.color.a * 255f, 139f, 140f);

        GameObject bullet = Scene.Object("EnemyBullet", tag: "EnemyBullet");
        bullet.AddComponent<CircleCollider2D>();
        // The enemy bullet touches the shield child, where the ShieldColliderScript is.
        Scene.Enter(Shield(p2), bullet.transform);
        Host.Frame();
        Assert.False(bullet);
        // 2.98 is 5 less the 2-second timeRemoved that Scene.Player sets, less the frame run just
        // before.
        Assert.Equal(2.98f, shield.timeLeft, 3);
        Assert.NotNull(GameObject.Find("ShieldBulletImpact(Clone)"));

        shield.Activate();
        Assert.Equal(10f, shield.timeLeft);
        Host.Run(10f);
        Assert.False(shield.active_ || Shield(p2).gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("ShieldDepleted(Clone)"));
    }

    [Fact]
    public void AlonePlayerTakesTheShieldItself()
    {
        Level(two: false);
        ShieldScript shield = p1.GetComponent<ShieldScript>();
        // A 5-second ShieldTime replaces the default, so the checks below can tell it apart from
        // the 10 of a normal activation.
        shield.ShieldTime = 5f;
        Scene.Enter(item, p1);
        Assert.True(shield.active_);
        Assert.Equal(5f, shield.timeLeft);
        Host.Run(1f);
        shield.Activate();
        // After 1 second has run, Activate still reports 5 seconds.
        Assert.Equal(5f, shield.timeLeft);
    }
}
