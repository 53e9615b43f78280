using System;
using System.Collections.Generic;
using System.IO;
using FistVR;
using UnityEngine;
using Xunit;
using Mode = FistVR.LaserLightAttachment.LightAttachmentMode;

// The stand-ins keep static state (Time, GM, SM, Application), so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A laser light joined as example/ joins it: attachment, light, parts, components, strobe and dial.
public class Laser
{
    public GameObject Root = new GameObject("LaserLight");
    public LaserLightAttachment Attachment;
    public Transform Part = new GameObject("Part").transform;
    public LaserLightComponents Components;
    public LaserLightStrobe Strobe;
    public LaserLightInteraction Dial;
    public FVRViveHand Hand = new FVRViveHand();

    public Laser(params Mode[] modes)
    {
        // Each Laser replaces the shared managers and zeroes PlayCount, so counts start at 0 in
        // every test. The auto menu is switched off again because one test turns it on.
        GM.CurrentAIManager = new AIManager();
        GM.Options.ControlOptions.ScopeAutoMenuOpen = ControlOptions.ScopeDialAutoMenuOpen.Disabled;
        ManagerSingleton<SM>.Instance = new SM();
        SM.PlayCount = 0;
        this.Attachment = this.Root.AddComponent<LaserLightAttachment>();
        foreach (Mode mode in modes)
        {
            this.Attachment.Settings.Add(new LaserLightAttachment.LaserLightSetting { LightMode = mode });
        }
        this.Attachment.Light = new GameObject("Light").AddComponent<Light>();
        this.Attachment.LightParts = new GameObject("LightParts");
        this.Components = this.Root.AddComponent<LaserLightComponents>();
        this.Strobe = this.Root.AddComponent<LaserLightStrobe>();
        this.Dial = this.Root.AddComponent<LaserLightInteraction>();
        this.Dial.Controller = this.Attachment;
        // The hand starts pointing along +X, which is angle 0 for TurnHand.
        this.Hand.Input.FilteredRight = new Vector3(1f, 0f, 0f);
        // Start is sent only after every field is filled. A test that changes settings afterwards
        // sees them only in the next Frame.
        this.Root.SendMessage("Start");
    }

    public void Frame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        this.Root.SendMessage("Update");
        this.Root.SendMessage("LateUpdate");
    }

    // Turns the hand's right direction to this many degrees about the dial's up axis.
    public void TurnHand(float degrees)
    {
        double radians = degrees * Math.PI / 180.0;
        this.Hand.Input.FilteredRight = new Vector3((float)Math.Cos(radians), 0f, (float)Math.Sin(radians));
        // The angle is absolute, not added: 40 degrees gives about (0.766, 0, 0.643), and calling
        // it again with 40 leaves the hand where it was.
        this.Dial.UpdateInteraction(this.Hand);
    }
}

public class LaserLightComponentsTests
{
    private static Laser WithPart(LaserLightComponent component)
    {
        // Three settings make indices 0 to 2 valid.
        Laser laser = new Laser(Mode.LightVisible, Mode.LightVisible, Mode.LightVisible);
        component.Geo = laser.Part;
        component.Axis = FVRPhysicalObject.Axis.Z;
        laser.Components.Components = new List<LaserLightComponent> { component };
        return laser;
    }

    [Fact]
    public void PartTakesTheValueOfTheSettingIndex()
    {
        // Values are taken by index: index 0 gives 1 and index 2 gives 3.
        Laser laser = WithPart(new LaserLightComponent { Values = new List<float> { 1f, 2f, 3f } });
        laser.Frame(0f);
        Assert.Equal(1f, laser.Part.localPosition.z);
        laser.Attachment.SettingsIndex = 2;
        laser.Frame(0f);
        Assert.Equal(3f, laser.Part.localPosition.z);
        // Enabling applies them at once, with no Update.
        laser.Part.localPosition = Vector3.zero;
        laser.Components.enabled = false;
        laser.Components.enabled = true;
        Assert.Equal(3f, laser.Part.localPosition.z);
    }

    [Fact]
    public void IncrementalValuesScaleAndAnIndexOutsideValuesLeavesThePart()
    {
        // With no Values list, index 2 times IncrementalValue 5 gives 10.
        Laser incremental = WithPart(new LaserLightComponent { UsesIncrementalValues = true, IncrementalValue = 5f });
        incremental.Attachment.SettingsIndex = 2;
        incremental.Frame(0f);
        Assert.Equal(10f, incremental.Part.localPosition.z);

        // With one value, index 1 falls outside Values, so the part keeps 7 from the earlier frame
        // instead of moving.
        Laser outside = WithPart(new LaserLightComponent { Interp = FVRPhysicalObject.InterpStyle.Rotation, Values = new List<float> { 7f } });
        outside.Frame(0f);
        outside.Attachment.SettingsIndex = 1;
        outside.Frame(0f);
        Assert.Equal(7f, outside.Part.localEulerAngles.z);
    }
}

public class LaserLightInteractionTests
{
    private const Mode Visible = Mode.LightVisible;

    [Fact]
    public void FlickStepsUpWithTwoClicksAndABuzzThenOneClickAtTheEnd()
    {
        Laser laser = new Laser(Visible, Visible);
        // The first flick goes from 0 to 1 with two clicks and one buzz. The second, at the top,
        // keeps 1 and adds one click and no buzz.
        laser.Dial.SimpleInteraction(laser.Hand);
        Assert.Equal(1, laser.Attachment.SettingsIndex);
        Assert.Equal(2, SM.PlayCount);
        Assert.Equal(1, laser.Hand.BuzzCount);

        laser.Dial.SimpleInteraction(laser.Hand);
        Assert.Equal(1, laser.Attachment.SettingsIndex);
        Assert.Equal(3, SM.PlayCount);
        Assert.Equal(1, laser.Hand.BuzzCount);

        // With DoesFlickIncrement off, a flick steps down instead, from 1 to 0.
        laser.Dial.DoesFlickIncrement = false;
        laser.Dial.SimpleInteraction(laser.Hand);
        Assert.Equal(0, laser.Attachment.SettingsIndex);
    }

    [Fact]
    public void TurnStepsOncePerFrameAndCarriesTheRestOver()
    {
        Laser laser = new Laser(Visible, Visible, Visible, Visible);
        // There are four settings. The first 40 degree turn steps once and carries the rest over.
        // The second call, with the hand unmoved, spends that rest on a second step. The third has
        // less than a step left, so the setting stays at 2, with one buzz per step.
        laser.Dial.BeginInteraction(laser.Hand);
        laser.TurnHand(40f);
        Assert.Equal(1, laser.Attachment.SettingsIndex);
        // No UI opens while the auto menu is disabled.
        Assert.Null(laser.Attachment.UIOption);
        laser.TurnHand(40f);
        Assert.Equal(2, laser.Attachment.SettingsIndex);
        laser.TurnHand(40f);
        Assert.Equal(2, laser.Attachment.SettingsIndex);
        Assert.Equal(2, laser.Hand.BuzzCount);
    }

    [Fact]
    public void NegativeStepTurnsTheOtherWayAndAutoMenuOpensTheUI()
    {
        Laser laser = new Laser(Visible, Visible);
        // A negative step per option turns the direction around, so turning to -20 steps up. Going
        // from -20 to 20 is a 40 degree swing back, which steps down to 0.
        laser.Dial.RotationMagnitudePerOption = -15f;
        GM.Options.ControlOptions.ScopeAutoMenuOpen = ControlOptions.ScopeDialAutoMenuOpen.Enabled;
        laser.Dial.BeginInteraction(laser.Hand);
        laser.TurnHand(-20f);
        Assert.Equal(1, laser.Attachment.SettingsIndex);
        Assert.Equal(LaserLightOptionType.Setting, laser.Attachment.UIOption);
        // The option is cleared so the second assert can only pass if the step down opened the UI
        // again.
        laser.Attachment.UIOption = null;
        laser.TurnHand(20f);
        Assert.Equal(0, laser.Attachment.SettingsIndex);
        Assert.Equal(LaserLightOptionType.Setting, laser.Attachment.UIOption);
    }

    [Fact]
    public void InteractableOnlyWhenMountedHeldOrForced()
    {
        Laser laser = new Laser(Visible);
        // With no fire arm, attachment or force flag, the dial is not interactable. Each case
        // below is set up alone and then undone.
        Assert.False(laser.Dial.IsInteractable());
        laser.Dial.ForceAlwaysInteractable = true;
        Assert.True(laser.Dial.IsInteractable());
        laser.Dial.ForceAlwaysInteractable = false;

        laser.Attachment.OverrideFireArm = new GameObject("FireArm").AddComponent<FVRFireArm>();
        Assert.False(laser.Dial.IsInteractable());
        laser.Attachment.OverrideFireArm.IsHeld = true;
        Assert.True(laser.Dial.IsInteractable());
        laser.Attachment.OverrideFireArm = null;

        laser.Attachment.Attachment = new GameObject("Attachment").AddComponent<FVRFireArmAttachment>();
        Assert.False(laser.Dial.IsInteractable());
        laser.Attachment.Attachment.curMount = new FVRFireArmAttachmentMount();
        Assert.True(laser.Dial.IsInteractable());
        laser.Attachment.Attachment.curMount = null;
        laser.Attachment.Attachment.IsHeld = true;
        Assert.True(laser.Dial.IsInteractable());
    }
}

public class LaserLightStrobeTests
{
    private static bool Emitting(LaserLightAttachment attachment)
    {
        // The flag is private, so it is read by reflection under its field name.
        return (bool)typeof(LaserLightAttachment).GetField("m_isEmittingVisibleLight", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(attachment);
    }

    // Light, parts, emitting flag and the AI's registration all follow the phase.
    private static void AssertPhase(Laser laser, bool on)
    {
        Assert.Equal(on, laser.Attachment.Light.gameObject.activeSelf);
        Assert.Equal(on, laser.Attachment.LightParts.activeSelf);
        Assert.Equal(on, Emitting(laser.Attachment));
        Assert.Equal(on, GM.CurrentAIManager.SpotLights.Contains(laser.Attachment.Light));
    }

    [Fact]
    public void StrobeSettingFlipsTheLightEachInterval()
    {
        Laser laser = new Laser(Mode.LightVisible, Mode.LightVisibleStrobing);
        // Both start off so the first frame can show that the steady setting 0 does not switch
        // them on.
        laser.Attachment.Light.gameObject.SetActive(false);
        laser.Attachment.LightParts.SetActive(false);
        laser.Frame(0f);
        Assert.False(laser.Attachment.Light.gameObject.activeSelf);

        laser.Attachment.SettingsIndex = 1;
        laser.Frame(0f);
        // Switching to the strobing setting turns the light on in that same frame, even with zero
        // time elapsed.
        AssertPhase(laser, true);
        // 0.25 s at 0.1 s flips twice and leaves 0.05 s, so 0.06 s more flips once.
        laser.Frame(0.25f);
        AssertPhase(laser, true);
        laser.Frame(0.06f);
        AssertPhase(laser, false);
        // The 0.01 s left over plus 0.1 s is 0.11 s, which flips once, back to on.
        laser.Frame(0.1f);
        AssertPhase(laser, true);

        laser.Attachment.SettingsIndex = 0;
        laser.Frame(0f);
        // Leaving the strobing setting removes the light from the AI's list.
        Assert.Empty(GM.CurrentAIManager.SpotLights);
    }

    [Fact]
    public void WithoutAnAttachmentItLogsAndDisablesItself()
    {
        StringWriter errors = new StringWriter();
        Console.SetError(errors);
        GameObject lone = new GameObject("Lone");
        LaserLightStrobe strobe = lone.AddComponent<LaserLightStrobe>();
        lone.SendMessage("Start");
        Assert.False(strobe.enabled);
        // The message names the GameObject, Lone, and the strobe has disabled itself, so it would
        // skip later frames sent with SendMessage.
        Assert.Contains("no LaserLightAttachment found on Lone", errors.ToString());
    }
}
