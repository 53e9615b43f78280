// Does the host's part, as BepInEx, Unity and the game would, and prints what each job of the plug-in does.
using System;
using System.Collections.Generic;
using System.Reflection;
using ElreBex.Badgers_Lights_and_Lasers;
using FistVR;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays host to the plug-in and the game: adding the plug-in to a GameObject runs its Awake, and
/// the program then prints the plug-in's log source and every OtherLoader registration it left.
/// Next it builds a laser light as its prefab would be laid out, sends Start, Update and LateUpdate
/// by hand, flicks and turns its dial with one hand, and after each frame prints the setting, the
/// part's position, the light and the AI's lights. Last it runs a reflex sight whose lens already
/// holds a property block and prints that block before and after. It then runs a clock whose
/// private text field is filled by reflection and prints what it shows.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // BepInEx adds the plug-in to a GameObject, which runs its Awake.
        GameObject loader = new GameObject("BepInEx_Manager");
        // The stub's AddComponent runs Awake and OnEnable at once, so the OtherLoader
        // registrations and the log source exist by the next line.
        loader.AddComponent<Badgers_Lights_and_LasersPlugin>();
        Console.WriteLine("Plug-in log source: " + GetLogger().SourceName);
        foreach (OtherLoader.DirectLoad load in OtherLoader.OtherLoader.Registrations)
        {
            Console.WriteLine("OtherLoader: " + load.Guid + " from " + load.Folder);
            Console.WriteLine("  first: " + string.Join(", ", load.LoadFirst));
            Console.WriteLine("  any:   " + string.Join(", ", load.LoadAny));
            Console.WriteLine("  last:  " + string.Join(", ", load.LoadLast));
        }

        // The game's managers.
        GM.CurrentAIManager = new AIManager();
        // Sounds and spot-light registrations from the laser's scripts land in these two, so both
        // are set before the laser is built.
        ManagerSingleton<SM>.Instance = new SM();

        // A laser light laid out as its prefab would be.
        GameObject laser = new GameObject("LaserLight");
        LaserLightAttachment attachment = laser.AddComponent<LaserLightAttachment>();
        // Setting 0 shows a steady light and setting 1 strobes. The dial moves SettingsIndex
        // between 0 and 1 and never past them.
        attachment.Settings.Add(new LaserLightAttachment.LaserLightSetting { LightMode = LaserLightAttachment.LightAttachmentMode.LightVisible });
        attachment.Settings.Add(new LaserLightAttachment.LaserLightSetting { LightMode = LaserLightAttachment.LightAttachmentMode.LightVisibleStrobing });
        attachment.Attachment = new GameObject("Attachment").AddComponent<FVRFireArmAttachment>();
        // A held attachment is enough for the dial to report itself interactable.
        attachment.Attachment.IsHeld = true;
        attachment.Light = new GameObject("Light").AddComponent<Light>();
        attachment.LightParts = new GameObject("LightParts");
        Transform part = new GameObject("ModeSwitch").transform;
        // The one component moves ModeSwitch along local Z to the Values entry at SettingsIndex: 0
        // for setting 0, or 0.005 once setting 1 is chosen.
        laser.AddComponent<LaserLightComponents>().Components = new List<LaserLightComponent>
        {
            new LaserLightComponent { OptionType = LaserLightOptionType.Setting, Geo = part, Axis = FVRPhysicalObject.Axis.Z, Values = new List<float> { 0f, 0.005f } }
        };
        laser.AddComponent<LaserLightStrobe>();
        LaserLightInteraction dial = laser.AddComponent<LaserLightInteraction>();
        dial.Controller = attachment;
        FVRViveHand hand = new FVRViveHand();
        hand.Input.FilteredRight = new Vector3(1f, 0f, 0f);
        Console.WriteLine("Laser light, interactable: " + dial.IsInteractable() + ", frames of 0.05 s:");
        // At 0.05 s a frame, the strobe's 0.1 s interval, which the tests also rely on, flips the
        // light every second frame.
        Time.deltaTime = 0.05f;
        // Start is sent once, after every field above is filled, and before the first Update, as
        // Unity would do it.
        laser.SendMessage("Start");
        LaserFrame(laser, attachment, part, "start");
        // A flick steps the setting up from 0 to 1 with two clicks and a buzz, so the frames that
        // follow run the strobe.
        dial.SimpleInteraction(hand);
        LaserFrame(laser, attachment, part, "flick");
        LaserFrame(laser, attachment, part, "");
        LaserFrame(laser, attachment, part, "");
        LaserFrame(laser, attachment, part, "");
        dial.BeginInteraction(hand);
        // The hand goes to -20, then +20 twice: a 20 degree swing, a 40 degree swing back, then a
        // frame with the hand still. In that last frame only rotation carried over can step the
        // setting.
        foreach (float angle in new float[] { -20f, 20f, 20f })
        {
            double radians = angle * Math.PI / 180.0;
            // The right vector stays in the XZ plane, so it turns about +Y. For 20 degrees it is
            // about (0.94, 0, 0.34).
            hand.Input.FilteredRight = new Vector3((float)Math.Cos(radians), 0f, (float)Math.Sin(radians));
            dial.UpdateInteraction(hand);
            LaserFrame(laser, attachment, part, "hand at " + angle + " deg");
        }
        dial.EndInteraction(hand);
        // Both counts cover the whole run, flick and turns included, because SM.PlayCount is
        // static and the same hand is used throughout.
        Console.WriteLine("Sounds played: " + SM.PlayCount + ", buzzes: " + hand.BuzzCount);

        // A reflex sight whose lens keeps its own colour.
        GameObject sight = new GameObject("ReflexSight");
        ReflexSightController controller = sight.AddComponent<ReflexSightController>();
        // There is one reticle with an illumination of 0.8, so index 0 of each list is valid.
        controller.Reticles.Add(new ReflexSightController.Reticle { ReticleTexture = new Texture { name = "DotReticle" } });
        controller.ReticleIlluminations.Add(0.8f);
        Renderer lens = new GameObject("Lens").AddComponent<Renderer>();
        sight.AddComponent<ReflexColorExclude>().ExcludedRenderer = lens;
        // The controller's part: its property block with a colour.
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        // These are the values the controller would have written. The before and after prints show
        // which of them Start, Update and LateUpdate changed.
        block.SetVector("_Color", new Vector4(1f, 0f, 0f, 1f));
        block.SetVector("_ReticlePosSize", new Vector4(0f, 0f, 0.5f, 0.5f));
        block.SetFloat("_ReticleIntensity", 0.8f);
        lens.SetPropertyBlock(block);
        PrintBlock("Lens block before", lens);
        sight.SendMessage("Start");
        sight.SendMessage("Update");
        sight.SendMessage("LateUpdate");
        PrintBlock("Lens block after ", lens);

        // A clock; Unity's serializer fills its private clockText.
        GameObject clock = new GameObject("Clock");
        Text text = clock.AddComponent<Text>();
        ClockController clockController = clock.AddComponent<ClockController>();
        // This stands in for the serializer and must happen before the first Update, or the clock
        // has no Text to write to.
        typeof(ClockController).GetField("clockText", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(clockController, text);
        clock.SendMessage("Update");
        Console.WriteLine("Clock: target frame rate " + Application.targetFrameRate + ", shows " + text.text);
    }

    /// <summary>
    /// The plug-in keeps its log source in a private static field named Logger, which can only be
    /// read after Awake has run.
    /// </summary>
    private static BepInEx.Logging.ManualLogSource GetLogger()
    {
        return (BepInEx.Logging.ManualLogSource)typeof(Badgers_Lights_and_LasersPlugin)
            .GetField("Logger", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
    }

    // One Unity frame, then what it left: the setting, the part's position, the light and the AI's lights.
    private static void LaserFrame(GameObject laser, LaserLightAttachment attachment, Transform part, string what)
    {
        // Update runs before LateUpdate, so whatever LateUpdate does sees this frame's setting.
        laser.SendMessage("Update");
        laser.SendMessage("LateUpdate");
        Console.WriteLine("  " + what.PadRight(16) + " setting " + attachment.SettingsIndex + " (" + attachment.Settings[attachment.SettingsIndex].LightMode
            + "), part at " + part.localPosition + ", light " + (attachment.Light.gameObject.activeSelf ? "on " : "off") + ", AI lights " + GM.CurrentAIManager.SpotLights.Count);
    }

    /// <summary>
    /// The block read here is a copy of the renderer's. Names that were never set print as zero or
    /// none.
    /// </summary>
    private static void PrintBlock(string what, Renderer renderer)
    {
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        renderer.GetPropertyBlock(block);
        Texture texture = block.GetTexture("_MainTex");
        Console.WriteLine(what + ": colour " + block.GetVector("_Color") + ", pos/size " + block.GetVector("_ReticlePosSize")
            + ", intensity " + block.GetFloat("_ReticleIntensity") + ", texture " + (texture == null ? "none" : texture.name)
            + ", marker " + block.GetFloat("_ReflexColorExcludeMarker"));
    }
}
