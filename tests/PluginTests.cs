/*
 * Tests three Unity components by adding them to new GameObjects, invoking their Unity messages
 * through SendMessage, and then reading back the state they leave. Private fields are read or set
 * through reflection. The plugin test clears OtherLoader's static registration list first, so the
 * single registration it expects can only come from the plugin. The ReflexColorExclude tests share
 * one sight that holds a controller with one reticle, plus a lens renderer on a separate object.
 */
using System;
using System.IO;
using System.Reflection;
using ElreBex.Badgers_Lights_and_Lasers;
using FistVR;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PluginTests
{
    [Fact]
    public void AwakeSetsTheLoggerAndRegistersTheBundlesFromItsFolder()
    {
        // The registration list is static, so entries left by earlier runs would break
        // Assert.Single.
        OtherLoader.OtherLoader.Registrations.Clear();
        // AddComponent runs Awake immediately, so the logger and registration exist when this
        // returns.
        new GameObject("BepInEx_Manager").AddComponent<Badgers_Lights_and_LasersPlugin>();

        // Logger is a private static field, so it is read with a null target.
        object logger = typeof(Badgers_Lights_and_LasersPlugin).GetField("Logger", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        Assert.Equal("Badgers_Lights_and_Lasers", ((BepInEx.Logging.ManualLogSource)logger).SourceName);
        OtherLoader.DirectLoad load = Assert.Single(OtherLoader.OtherLoader.Registrations);
        Assert.Equal(Path.GetDirectoryName(typeof(Badgers_Lights_and_LasersPlugin).Assembly.Location), load.Folder);
        Assert.Equal("ElreBex.Badgers_Lights_and_Lasers", load.Guid);
        Assert.Equal(new[] { "h3vr.elrebex.badgerspressurepads", "h3vr.elrebex.lightsandlaserscategories" }, load.LoadFirst);
        Assert.Equal(new[] { "h3vr.elrebex.badgerslights", "h3vr.elrebex.badgerslasers", "h3vr.elrebex.badgersrangefinders" }, load.LoadAny);
        Assert.Empty(load.LoadLast);
    }
}

public class ReflexColorExcludeTests
{
    private readonly GameObject sight = new GameObject("Sight");
    private readonly ReflexSightController controller;
    private readonly ReflexColorExclude exclude;
    private readonly Renderer lens = new GameObject("Lens").AddComponent<Renderer>();

    public ReflexColorExcludeTests()
    {
        this.controller = this.sight.AddComponent<ReflexSightController>();
        // Reticle index 0 has illumination 0.8, and the rebuilt block must report 0.8 rather than
        // the seeded 0.3.
        this.controller.Reticles.Add(new ReflexSightController.Reticle { ReticleTexture = new Texture() });
        this.controller.ReticleIlluminations.Add(0.8f);
        this.exclude = this.sight.AddComponent<ReflexColorExclude>();
        this.exclude.ExcludedRenderer = this.lens;
    }

    // The controller's part, then one frame.
    private MaterialPropertyBlock Frame(float size)
    {
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        block.SetVector("_Color", new Vector4(1f, 0f, 0f, 1f));
        block.SetVector("_ReticlePosSize", new Vector4(0.1f, 0.2f, size, size));
        block.SetFloat("_ReticleIntensity", 0.3f);
        block.SetFloat("_ThermalDisableAlphaBlend", 0f);
        this.lens.SetPropertyBlock(block);
        // Start is sent on every frame, so setup runs again before LateUpdate reads the seeded
        // block.
        this.sight.SendMessage("Start");
        this.sight.SendMessage("LateUpdate");
        this.lens.GetPropertyBlock(block);
        return block;
    }

    [Fact]
    public void RebuildsTheBlockWithoutTheColour()
    {
        MaterialPropertyBlock block = this.Frame(0.5f);
        // The colour is zeroed while position, size and thermal values are kept, the marker is set
        // to 1 and no texture is present by default.
        Assert.Equal(new Vector4(0f, 0f, 0f, 0f), block.GetVector("_Color"));
        Assert.Equal(new Vector4(0.1f, 0.2f, 0.5f, 0.5f), block.GetVector("_ReticlePosSize"));
        Assert.Equal(0.8f, block.GetFloat("_ReticleIntensity"));
        Assert.Equal(0f, block.GetFloat("_ThermalDisableAlphaBlend"));
        Assert.Equal(1f, block.GetFloat("_ReflexColorExcludeMarker"));
        Assert.Null(block.GetTexture("_MainTex"));

        this.exclude.ExcludeReticleTexture = false;
        // With texture exclusion off, the rebuilt block carries reticle 0's texture.
        Assert.Same(this.controller.Reticles[0].ReticleTexture, this.Frame(0.5f).GetTexture("_MainTex"));
    }

    [Fact]
    public void LeavesTheBlockWhileTheSizeIsUnsetAndNeedsARenderer()
    {
        // A size of 0 leaves the seeded block untouched: the colour stays red and the marker reads
        // 0 because it was never set.
        MaterialPropertyBlock block = this.Frame(0f);
        Assert.Equal(new Vector4(1f, 0f, 0f, 1f), block.GetVector("_Color"));
        Assert.Equal(0f, block.GetFloat("_ReflexColorExcludeMarker"));

        // Standard error is replaced so output from the lone component does not reach the test
        // console.
        Console.SetError(new StringWriter());
        ReflexColorExclude lone = new GameObject("Lone").AddComponent<ReflexColorExclude>();
        lone.Controller = this.controller;
        lone.gameObject.SendMessage("Start");
        // Having a controller is not enough; without a renderer, Start disables the component.
        Assert.False(lone.enabled);
    }
}

public class ClockControllerTests
{
    [Fact]
    public void ShowsLocalTimeOnATwelveHourClockAtOneFrameASecond()
    {
        // Setting 60 first shows that adding ClockController is what lowers the rate to 1.
        Application.targetFrameRate = 60;
        GameObject clock = new GameObject("Clock");
        Text text = clock.AddComponent<Text>();
        ClockController controller = clock.AddComponent<ClockController>();
        Assert.Equal(1, Application.targetFrameRate);

        // clockText is private, so the Text component is injected by reflection.
        typeof(ClockController).GetField("clockText", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(controller, text);
        string before = DateTime.Now.ToString("hh:mm:ss");
        clock.SendMessage("Update");
        // The two candidate strings allow for a second ticking over between the first read and
        // Update.
        Assert.Contains(text.text, new[] { before, DateTime.Now.ToString("hh:mm:ss") });
    }
}
