/*
 * Checks menu and HUD effects frame by frame: MenuLightController's hue drift, intensity wave and
 * HSVToRGB, MenuTweenScript's back-and-forth rotation, the two blinking scripts and
 * PauseBGScript's sliding inset. Most tests step Host.Frame with a fixed 0.5 s delta, so the
 * expected values can be worked out by hand.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EffectsTests : SceneTest
{
    /// <summary>
    /// Compares only red, green and blue, to four places; alpha is ignored.
    /// </summary>
    static void Same(Color expected, Color actual)
    {
        Assert.Equal(expected.r, actual.r, 4);
        Assert.Equal(expected.g, actual.g, 4);
        Assert.Equal(expected.b, actual.b, 4);
    }

    [Fact]
    public void TheMenuLightDriftsItsHueAndBumpsItsIntensityOnlyEveryFewCycles()
    {
        MenuLightController controller = Scene.Object("MenuLight").AddComponent<MenuLightController>();
        controller.light = controller.gameObject.AddComponent<Light>();
        controller.H = 0.99f;
        controller.S = 1f;
        controller.V = 1f;
        controller.colorChangeRate = 0.02f;
        controller.angleInc = 1f;
        controller.skipBumps = 2;
        // In one 0.5 s frame the light shows the hue it started with, 0.99. H then advances by
        // 0.02 and wraps to 0.01. The angle grows by angleInc × 0.5 = 0.5, so the intensity is 0.5
        // + sin(0.5) × 7.5.
        Host.Frame(0.5f);
        Same(MenuLightController.HSVToRGB(0.99f, 1f, 1f), controller.light.color);
        Assert.Equal(0.01f, controller.H, 4);
        Assert.Equal(0.5f + Mathf.Sin(0.5f) * 7.5f, controller.light.intensity, 3);

        while (controller.angle < 2 * Mathf.PI) Host.Frame(0.5f);
        float held = controller.light.intensity;
        Host.Frame(0.5f);
        Assert.Equal(held, controller.light.intensity);
    }

    [Fact]
    public void HsvCoversEachHueSectorWithGreyAndBlackCases()
    {
        // Hues at sixths of the circle give the primaries and secondaries, and hue 1 wraps to red
        // like 0.
        Same(Color.red, MenuLightController.HSVToRGB(0f, 1f, 1f));
        Same(new Color(1f, 1f, 0f), MenuLightController.HSVToRGB(1f / 6f, 1f, 1f));
        Same(Color.green, MenuLightController.HSVToRGB(1f / 3f, 1f, 1f));
        Same(new Color(0.4f, 0.8f, 0.8f), MenuLightController.HSVToRGB(0.5f, 0.5f, 0.8f));
        Same(Color.blue, MenuLightController.HSVToRGB(2f / 3f, 1f, 1f));
        Same(new Color(1f, 0f, 0.5f), MenuLightController.HSVToRGB(11f / 12f, 1f, 1f));
        Same(Color.red, MenuLightController.HSVToRGB(1f, 1f, 1f));
        // A negative hue wraps like 0.9 and gives (1, 0, 0.6), while 1.2 gives black. Zero
        // saturation gives grey at V, and zero value gives black.
        Same(new Color(1f, 0f, 0.6f), MenuLightController.HSVToRGB(-0.1f, 1f, 1f));
        Same(Color.black, MenuLightController.HSVToRGB(1.2f, 1f, 1f));
        Same(new Color(0.3f, 0.3f, 0.3f), MenuLightController.HSVToRGB(0.7f, 0f, 0.3f));
        Same(Color.black, MenuLightController.HSVToRGB(0.7f, 0.5f, 0f));
    }

    [Fact]
    public void TheMenuTweenSpinsTheTransformsThereAndBackForEver()
    {
        Transform a = Scene.Object("A").transform, b = Scene.Object("B").transform;
        // b starts turned 90° about z, which shows that the tween spins each transform from its
        // own start.
        b.rotation = Quaternion.Euler(0, 0, 90);
        Scene.Object("Tween").AddComponent<MenuTweenScript>().Trans = new List<Transform> { a, b };
        // The far end of the tween is reached at 30 s; at 15 s, half way, a points along half
        // these angles. Checks compare direction vectors, because many quaternions give the same
        // rotation.
        Quaternion end = Quaternion.Euler(200, 1020, 400);
        for (int i = 0; i < 30; i++) Host.Frame(0.5f);
        Near(Quaternion.Euler(100, 510, 200) * Vector3.right, a.rotation * Vector3.right);
        for (int i = 0; i < 30; i++) Host.Frame(0.5f);
        Near(end * Vector3.right, a.rotation * Vector3.right);
        // b ends at the same turn composed with its own 90°, so its z reads 490.
        Near(Quaternion.Euler(200, 1020, 490) * Vector3.up, b.rotation * Vector3.up);
        // At 60 s both are back at their start, with b's up pointing left from its 90° turn. At 90
        // s a is at the far end again, so the motion repeats.
        for (int i = 0; i < 60; i++) Host.Frame(0.5f);
        Near(Vector3.right, a.rotation * Vector3.right);
        Near(Vector3.left, b.rotation * Vector3.up);
        for (int i = 0; i < 60; i++) Host.Frame(0.5f);
        Near(end * Vector3.forward, a.rotation * Vector3.forward);
    }

    [Fact]
    public void BlinkersStepThroughTheirColoursAndTheBackgroundSlidesAndSnapsBack()
    {
        GameObject text = Scene.Object("Title");
        text.AddComponent<GUIText>();
        text.AddComponent<TextBlinkingScript>().colors = new[] { new Color(1, 0, 0, 0.5f), Color.green };
        MeshRenderer mesh = Scene.Add<MeshRenderer>("Sign");
        ColorBlinkingScript blink = mesh.gameObject.AddComponent<ColorBlinkingScript>();
        blink.colors = new[] { Color.red, Color.blue };
        blink.framesPerColor = 1;
        ColorBlinkingScript bare = Scene.Object("Bare").AddComponent<ColorBlinkingScript>();
        GUITexture background = Scene.Add<GUITexture>("PauseBG");
        background.gameObject.AddComponent<PauseBGScript>().nextPoint = new Vector2(20, 0);

        List<Color> texts = new List<Color>(), meshes = new List<Color>();
        List<float> xs = new List<float>();
        // Eight frames record the three effects side by side.
        for (int i = 0; i < 8; i++)
        {
            Host.Frame();
            texts.Add(text.GetComponent<GUIText>().color);
            meshes.Add(mesh.material.color);
            xs.Add(background.pixelInset.x);
        }
        // The text holds each colour for six frames and shows the half-transparent red as opaque
        // red. The mesh, with framesPerColor 1, switches every two frames. The inset moves 5 a
        // frame and snaps to 0 after 15, short of nextPoint 20. A blinker with no renderer
        // disables itself.
        Assert.Equal(new[] { Color.red, Color.red, Color.red, Color.red, Color.red, Color.red, Color.green, Color.green }, texts);
        Assert.Equal(new[] { Color.red, Color.red, Color.blue, Color.blue, Color.red, Color.red, Color.blue, Color.blue }, meshes);
        Assert.Equal(new[] { 5f, 10f, 15f, 0f, 5f, 10f, 15f, 0f }, xs);
        Assert.False(bare.enabled);
    }
}
