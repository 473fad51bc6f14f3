/*
 * Checks the look of the player and fusion scripts. Atom adds three electron parts, each with a
 * trail, under a core. The player atom takes its colour on the core, electrons, trails and lights,
 * and it turns its parts. When the game is stopped, its trails are hidden and its turning stops.
 * Each player's two body halves take that player's colour and spin in opposite directions. The
 * fusion atom colours each part differently, the alarm takes its angular velocity from its field,
 * the lightning gets a seed property, and the bolt movers turn only after about a second.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class VisualTests : SceneTest
{
    static void Atom(Transform core)
    {
        // Each part holds an Electron with both a MeshRenderer and a TrailRenderer, so both colour
        // paths can be checked.
        foreach (string part in new[] { "Part1", "Part2", "Part3" })
            Scene.Add<MeshRenderer>("Electron", Scene.Object(part, core).transform).gameObject.AddComponent<TrailRenderer>();
    }

    [Fact]
    public void PlayerVisualsTintTheAtomSpinItAndHideTrailsWhenStopped()
    {
        GameObject atom = Scene.Object("Atom");
        Host.Build(() =>
        {
            Transform core = Scene.Object("Core", atom.transform).transform;
            Scene.Add<MeshRenderer>("Sphere", core);
            Atom(core);
            Scene.Add<Light>("Point light Up", atom.transform);
            Scene.Add<Light>("Point light Down", atom.transform);
            atom.AddComponent<PlayerVisualScript>().playerColor = Color.red;
        });
        Host.Frame();
        Assert.Equal(Color.red, atom.transform.Find("Core/Sphere").GetComponent<Renderer>().material.color);
        Assert.Equal(Color.red, atom.transform.Find("Core/Part2/Electron").GetComponent<MeshRenderer>().material.color);
        // The trail's colour is read from the _Color property of its material.
        Assert.Equal(Color.red, atom.transform.Find("Core/Part3/Electron").GetComponent<TrailRenderer>().material.GetColor("_Color"));
        Assert.Equal(Color.red, atom.transform.Find("Point light Down").GetComponent<Light>().color);
        // After one frame, Part1 is expected to be turned 10 degrees about x.
        Assert.Equal(10f, atom.transform.Find("Core/Part1").localEulerAngles.x, 3);

        // Stopping the game hides the electrons, and the angle is still 10 a frame later, so the
        // turning has stopped too.
        PauseControllerScript.stop = true;
        Host.Frame();
        Assert.False(atom.transform.Find("Core/Part1/Electron").gameObject.activeSelf);
        Assert.Equal(10f, atom.transform.Find("Core/Part1").localEulerAngles.x, 3);
    }

    [Fact]
    public void PlayerBodiesTakeTheirPlayersColourAndSpinApart()
    {
        PlayerControllerScript p1 = null, p2 = null;
        Host.Build(() =>
        {
            Scene.Camera();
            p1 = Scene.Player("Player1", Vector3.zero);
            p2 = Scene.Player("Player2", Vector3.right);
            foreach (PlayerControllerScript p in new[] { p1, p2 })
            {
                foreach (string half in new[] { "Body3D_up", "Body3D_down" })
                    Scene.Add<MeshRenderer>(half, p.transform).gameObject.AddComponent<Rigidbody>();
                // Body3DBehavior is added after both halves exist. The checks below run with no
                // Host.Frame, straight after the build.
                p.gameObject.AddComponent<Body3DBehavior>();
            }
        });
        // Player1 is pink and Player2 is orange, judging by the halves each player's check reads.
        Assert.Equal((Color)new Color32(255, 0, 238, 255), p1.transform.Find("Body3D_down").GetComponent<MeshRenderer>().material.color);
        Assert.Equal((Color)new Color32(255, 102, 0, 255), p2.transform.Find("Body3D_up").GetComponent<MeshRenderer>().material.color);
        // The upper and lower halves spin at +4 and −4 about y.
        Assert.Equal(new Vector3(0, 4, 0), p1.transform.Find("Body3D_up").GetComponent<Rigidbody>().angularVelocity);
        Assert.Equal(new Vector3(0, -4, 0), p1.transform.Find("Body3D_down").GetComponent<Rigidbody>().angularVelocity);
    }

    [Fact]
    public void FusionVisualsBoltsAlarmsAndLightningAnimate()
    {
        GameObject fusion = Scene.Object("Fusion"), bolts = Scene.Object("Bolts");
        Atom(Scene.Object("Nucleus", fusion.transform).transform);
        fusion.AddComponent<FusionVisualScript>();
        Transform[] movers = new[] { "BoltMover1", "BoltMover2", "BoltMover3" }.Select(n => Scene.Object(n, bolts.transform).transform).ToArray();
        bolts.AddComponent<FusionBoltsScript>();
        Rigidbody alarm = Scene.Add<Rigidbody>("Alarm");
        // An angularVelocity of 3 on the script is expected to appear as (0, 3, 0) on the
        // Rigidbody after one frame.
        alarm.gameObject.AddComponent<alarmbehavior>().angularVelocity = 3f;
        MeshRenderer bolt = Scene.Add<MeshRenderer>("Lightning");
        bolt.gameObject.AddComponent<LightningBolt>();
        // Records each mover's starting z angle to compare with later.
        float[] first = movers.Select(m => m.eulerAngles.z).ToArray();

        Host.Frame();
        Assert.Equal(new[] { Color.red, Color.blue, Color.magenta }, new[] { "Part1", "Part2", "Part3" }.Select(p => fusion.transform.Find("Nucleus/" + p + "/Electron").GetComponent<Renderer>().material.color));
        Assert.Equal(10f, fusion.transform.Find("Nucleus/Part1").localEulerAngles.x, 3);
        Assert.Equal(new Vector3(0, 3, 0), alarm.angularVelocity);
        Assert.True(bolt.material.HasProperty("_StartSeed"));

        // The movers are unchanged after 0.9 seconds, and each one has turned by 4.1 seconds in
        // total.
        Host.Run(0.9f);
        Assert.Equal(first, movers.Select(m => m.eulerAngles.z));
        Host.Run(3.2f);
        Assert.All(movers.Select((m, i) => m.eulerAngles.z != first[i]), Assert.True);
    }
}
