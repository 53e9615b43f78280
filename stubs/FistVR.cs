// Stand-in for the game's own classes (FistVR, in h3vr.exe): a plain stand-in with only what the plug-in calls, not the game.
using System.Collections.Generic;
using UnityEngine;

namespace FistVR
{
    public class FVRInteractiveObject : MonoBehaviour
    {
        public bool IsHeld;
        public FVRViveHand m_hand;

        public virtual bool IsInteractable()
        {
            return true;
        }

        public virtual void SimpleInteraction(FVRViveHand hand)
        {
        }

        public virtual void BeginInteraction(FVRViveHand hand)
        {
            this.IsHeld = true;
            this.m_hand = hand;
        }

        public virtual void UpdateInteraction(FVRViveHand hand)
        {
        }

        public virtual void EndInteraction(FVRViveHand hand)
        {
            this.IsHeld = false;
            this.m_hand = null;
        }
    }

    public class FVRPhysicalObject : FVRInteractiveObject
    {
        public enum InterpStyle
        {
            Translate,
            Rotation
        }

        public enum Axis
        {
            X,
            Y,
            Z
        }
    }

    public class FVRFireArmAttachmentMount
    {
    }

    public class FVRFireArmAttachment : FVRPhysicalObject
    {
        public FVRFireArmAttachmentMount curMount;
    }

    public class FVRFireArm : FVRPhysicalObject
    {
    }

    public class FVRViveHand
    {
        public class HandInput
        {
            public Vector3 FilteredRight;
        }

        public class HapticBuzzProfile
        {
        }

        public class HapticBuzzer
        {
            public HapticBuzzProfile Buzz_OnHoverInteractive = new HapticBuzzProfile();
        }

        public HandInput Input = new HandInput();
        public HapticBuzzer Buzzer = new HapticBuzzer();
        // How many buzzes the hand has given, for the host to read.
        public int BuzzCount;

        /// <summary>
        /// This only counts. The game's hand sends the profile's vibration to the controller.
        /// </summary>
        public void Buzz(HapticBuzzProfile profile)
        {
            this.BuzzCount++;
        }
    }

    public enum FVRPooledAudioType
    {
        UIChirp
    }

    public class AudioEvent
    {
    }

    public class ManagerSingleton<T>
    {
        public static T Instance;
    }

    public class SM : ManagerSingleton<SM>
    {
        public AudioEvent AudioEvent_AttachmentClick_Minor = new AudioEvent();
        // How many sounds have played, for the host to read.
        public static int PlayCount;

        /// <summary>
        /// This only counts, ignoring all three arguments. The game plays the event's sound at the
        /// position.
        /// </summary>
        public static void PlayCoreSound(FVRPooledAudioType type, AudioEvent audioEvent, Vector3 position)
        {
            PlayCount++;
        }
    }

    public class ControlOptions
    {
        public enum ScopeDialAutoMenuOpen
        {
            Disabled,
            Enabled
        }

        public ScopeDialAutoMenuOpen ScopeAutoMenuOpen;
    }

    public class GameOptions
    {
        public ControlOptions ControlOptions = new ControlOptions();
    }

    public class AIManager
    {
        public List<Light> SpotLights = new List<Light>();

        public void RegisterSpotLight(Light light)
        {
            this.SpotLights.Add(light);
        }

        public void DeregisterSpotLight(Light light)
        {
            this.SpotLights.Remove(light);
        }
    }

    public static class GM
    {
        public static GameOptions Options = new GameOptions();
        public static AIManager CurrentAIManager;
    }

    public enum LaserLightOptionType
    {
        Setting,
        LaserColor,
        Zero
    }

    public class LaserLightAttachment : MonoBehaviour
    {
        public enum LightAttachmentMode
        {
            LightVisible,
            LightVisibleStrobing
        }

        public class LaserLightSetting
        {
            public LightAttachmentMode LightMode;
        }

        public FVRFireArmAttachment Attachment;
        public FVRFireArm OverrideFireArm;
        public Light Light;
        public GameObject LightParts;
        public List<LaserLightSetting> Settings = new List<LaserLightSetting>();
        public int SettingsIndex;
        public int LaserColorIndex;
        public int LaserColorCount = 1;
        public int ZeroIndex;
        public int ZeroCount = 1;
        // The option whose UI was last opened, for the host to read.
        public LaserLightOptionType? UIOption;
        private bool m_isEmittingVisibleLight;

        public int GetIndexValueOfOption(LaserLightOptionType type)
        {
            return type == LaserLightOptionType.Setting ? this.SettingsIndex
                : type == LaserLightOptionType.LaserColor ? this.LaserColorIndex : this.ZeroIndex;
        }

        public void IncrementOptionValue(LaserLightOptionType type, ref bool didChange)
        {
            this.StepOption(type, 1, ref didChange);
        }

        public void DecrementOptionValue(LaserLightOptionType type, ref bool didChange)
        {
            this.StepOption(type, -1, ref didChange);
        }

        // Moves the option one step, staying within 0 to its count less one.
        private void StepOption(LaserLightOptionType type, int step, ref bool didChange)
        {
            int index = this.GetIndexValueOfOption(type) + step;
            int count = type == LaserLightOptionType.Setting ? this.Settings.Count
                : type == LaserLightOptionType.LaserColor ? this.LaserColorCount : this.ZeroCount;
            didChange = index >= 0 && index < count;
            if (!didChange)
            {
                return;
            }
            if (type == LaserLightOptionType.Setting)
            {
                this.SettingsIndex = index;
            }
            else if (type == LaserLightOptionType.LaserColor)
            {
                this.LaserColorIndex = index;
            }
            else
            {
                this.ZeroIndex = index;
            }
        }

        public void OpenUIAndSetValue(LaserLightOptionType type)
        {
            this.UIOption = type;
        }

        public void SetComponentState(Transform t, float value, FVRPhysicalObject.InterpStyle interp, FVRPhysicalObject.Axis axis)
        {
            Vector3 v = interp == FVRPhysicalObject.InterpStyle.Translate ? t.localPosition : t.localEulerAngles;
            if (axis == FVRPhysicalObject.Axis.X)
            {
                v.x = value;
            }
            else if (axis == FVRPhysicalObject.Axis.Y)
            {
                v.y = value;
            }
            else
            {
                v.z = value;
            }
            if (interp == FVRPhysicalObject.InterpStyle.Translate)
            {
                t.localPosition = v;
            }
            else
            {
                t.localEulerAngles = v;
            }
        }
    }

    public class ReflexSightController : MonoBehaviour
    {
        public class Reticle
        {
            public Texture ReticleTexture;
        }

        public List<Reticle> Reticles = new List<Reticle>();
        public int ReticleIndex;
        public List<float> ReticleIlluminations = new List<float>();
        public int ReticleIlluminationIndex;
    }
}
