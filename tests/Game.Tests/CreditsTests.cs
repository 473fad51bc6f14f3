/*
 * Loads a level built for CreditsScript and follows ShowCredits through its stages. First the
 * fused player loses its collision and motion, particles start and the credits camera takes over
 * from the main one. Then the split players appear, everything scrolls with the back wall, a
 * TotalTime text appears and the transition menu opens. The builder fills the credits fields
 * directly and passes the locals back to the assertions.
 */
using UnityEngine;
using Xunit;

public class CreditsTests : SceneTest
{
    [Fact]
    public void CreditsTearTheFusedPlayerDownSwapCamerasScrollAndEndInTheTransition()
    {
        CreditsScript credits = null;
        GameObject transitionMenu = null;
        Transform titles = null;
        // Registered under Level2 and loaded by name, so ShowCredits works on these objects in the
        // active level.
        Host.RegisterLevel("Level2", () =>
        {
            Camera cam = Scene.Add<Camera>("Camera");
            cam.transform.position = new Vector3(5, 6, -30);
            credits = Scene.Add<CreditsScript>("Credits");
            credits.vel = 100f;
            credits.cam = cam;
            credits.creditscam = Scene.Add<Camera>("CreditsCamera").gameObject;
            credits.creditscam.SetActive(false);
            credits.fusionplayer = Scene.Add<BoxCollider2D>("FusionPlayer").gameObject;
            credits.fusionplayer.AddComponent<Rigidbody2D>().velocity = new Vector2(3, 4);
            credits.FusionParticle = Scene.Add<ParticleSystem>("FusionParticle").gameObject;
            credits.p1Particle = Scene.Add<ParticleSystem>("P1Particle");
            credits.p2Particle = Scene.Add<ParticleSystem>("P2Particle");
            credits.players = Scene.Object("Players");
            credits.players.SetActive(false);
            credits.backWall = Scene.Object("BackWall").transform;
            titles = Scene.Add<CreditsTitlesScript>("Titles").transform;
            transitionMenu = Scene.Object("TransitionMenu");
            transitionMenu.SetActive(false);
            Scene.Add<TransitionControllerScript>("Transition").TransitionMenu = transitionMenu;
        });
        Host.LoadLevel("Level2");
        Host.Frame();

        CreditsScript.ShowCredits();
        Host.Frame();
        Assert.Null(credits.fusionplayer.GetComponent<Collider2D>());
        Rigidbody2D body = credits.fusionplayer.GetComponent<Rigidbody2D>();
        Assert.Equal(0f, body.gravityScale);
        Assert.Equal(Vector2.zero, body.velocity);
        Assert.True(credits.FusionParticle.GetComponent<ParticleSystem>().isPlaying && credits.p1Particle.isPlaying && credits.p2Particle.isPlaying);
        Assert.False(credits.cam.enabled);
        Assert.True(credits.creditscam.activeSelf && credits.creditscam.GetComponent<Camera>().enabled);
        // The credits camera starts where the main camera stood, (5, 6, -30).
        Assert.Equal(new Vector3(5, 6, -30), credits.creditscam.transform.position);
        Assert.True(titles.position.x > 0f);

        // The players stay hidden through 1.4 s and are shown by 1.6 s, when the fused player is
        // hidden.
        Host.Run(1.4f);
        Assert.False(credits.players.activeSelf);
        Host.Run(0.2f);
        Assert.True(credits.players.activeSelf);
        Assert.False(credits.fusionplayer.activeSelf);
        Host.Run(0.5f);
        // By 2.1 s the back wall has scrolled past x 1000. The players ride at its x, and the
        // credits camera keeps the main camera's starting x of 5 as an offset from it.
        Assert.True(credits.backWall.position.x > 1000f);
        Assert.Equal(credits.backWall.position.x, credits.players.transform.position.x, 1);
        Assert.Equal(5f + credits.backWall.position.x, credits.creditscam.transform.position.x, 1);
        Assert.Null(GameObject.Find("TotalTime"));

        // After 5.1 s in all, the players are at x 8115 or beyond, exactly one TotalTime text
        // exists and the transition menu is active.
        Host.Run(3f);
        Assert.True(credits.players.transform.position.x >= 115f + 8000f);
        Assert.Single(Object.FindObjectsOfType(typeof(GUIText)), text => text.name == "TotalTime");
        Assert.True(transitionMenu.activeSelf);
    }
}
