using System;
using UnityEngine;
using System.Reflection;

namespace FistVR
{
    /// <summary>
    /// Strobes a LightAttachment weapon light on and off.
    ///
    /// How it works:
    ///   The light has several modes. This script watches which mode is active.
    ///   When the mode you pick in the Inspector is selected, it turns the light on
    ///   and off at the interval set in the Inspector.
    /// </summary>
    public class LaserLightStrobe : MonoBehaviour
    {
        [Tooltip("Name of the LightAttachmentMode value that should strobe.")]
        public string StrobeModeName = "LightVisibleStrobing";

        [Tooltip("Seconds for each phase. The light is on for this long, then off for this long.")]
        public float StrobeInterval = 0.1f;

        [Tooltip("Optional. Auto-found on this object if left empty.")]
        public LaserLightAttachment Attachment;

        [Tooltip("Register the light with the AI while it is on, like the continuous visible mode does.")]
        public bool RegisterWithAI = true;

        private float m_timer;
        private bool m_phaseOn;
        private bool m_wasStrobing;
        private bool m_aiRegistered;
        /// <summary>
        /// Stays null if the field name is not found. The phase is then still shown, but the
        /// attachment's flag is never written.
        /// </summary>
        private FieldInfo m_emittingField;
        private bool m_cachedIsStrobeMode;
        /// <summary>
        /// Starting at -1 makes the first valid call work out the mode. An index below zero returns
        /// false before the cache is read.
        /// </summary>
        private int m_cachedIndex = -1;
        private int m_cachedCount = -1;

        private void Start()
        {
            if (this.Attachment == null)
            {
                this.Attachment = GetComponent<LaserLightAttachment>();
            }
            if (this.Attachment == null)
            {
                Debug.LogError("LaserLightStrobe: no LaserLightAttachment found on " + name, this);
                this.enabled = false;
                return;
            }

            // The attachment keeps its own "is emitting" flag. We set it through
            // reflection so that flag matches the phase that is shown.
            this.m_emittingField = typeof(LaserLightAttachment).GetField(
                "m_isEmittingVisibleLight",
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        }

        // Checks whether the active setting uses the strobe light mode.
        // The result is cached until the setting index or count changes.
        private bool IsStrobeSettingActive()
        {
            if (this.Attachment.Settings == null || this.Attachment.Settings.Count == 0)
            {
                return false;
            }
            int index = this.Attachment.SettingsIndex;
            if (index < 0 || index >= this.Attachment.Settings.Count)
            {
                return false;
            }
            // ApplyPhase uses both Light and LightParts without checking them, so strobing is
            // refused unless both are set.
            if (this.Attachment.Light == null || this.Attachment.LightParts == null)
            {
                return false;
            }

            // The cache is keyed only on the index and the count. Changing StrobeModeName, or a
            // setting's LightMode, while the index stays the same is not picked up.
            if (index != this.m_cachedIndex || this.Attachment.Settings.Count != this.m_cachedCount)
            {
                this.m_cachedIndex = index;
                this.m_cachedCount = this.Attachment.Settings.Count;
                LaserLightAttachment.LightAttachmentMode mode = this.Attachment.Settings[index].LightMode;
                // Compares the enum's name as a string. A misspelt StrobeModeName never matches,
                // and the script then stays idle.
                this.m_cachedIsStrobeMode = mode.ToString() == this.StrobeModeName;
            }
            return this.m_cachedIsStrobeMode;
        }

        private void Update()
        {
            bool strobing = IsStrobeSettingActive();
            if (!strobing)
            {
                if (this.m_wasStrobing)
                {
                    // Hand the light back to the normal operate behaviour.
                    SetAIRegistered(false);
                    this.m_wasStrobing = false;
                }
                return; // leave the attachment alone while another mode is shown
            }

            // Entering strobe mode. Start with the on phase.
            if (!this.m_wasStrobing)
            {
                this.m_wasStrobing = true;
                this.m_timer = 0f;
                this.m_phaseOn = true;
            }

            // Drive the on/off timer.
            float interval = Mathf.Max(0.01f, this.StrobeInterval);
            this.m_timer += Time.deltaTime;
            // The interval is clamped to at least 0.01 s so this loop always ends. A long frame
            // flips the phase once for each interval that passed: 0.25 s at 0.1 s flips twice and
            // leaves 0.05 s.
            while (this.m_timer >= interval)
            {
                this.m_timer -= interval;
                this.m_phaseOn = !this.m_phaseOn;
            }

            ApplyPhase(this.m_phaseOn);
        }

        private void ApplyPhase(bool on)
        {
            // What is shown comes from the light source and the glow geometry.
            // Both follow the phase.
            bool changed = false;
            if (this.Attachment.Light.gameObject.activeSelf != on)
            {
                this.Attachment.Light.gameObject.SetActive(on);
                changed = true;
            }
            if (this.Attachment.LightParts.activeSelf != on)
            {
                this.Attachment.LightParts.SetActive(on);
                changed = true;
            }

            // The flag is written only when the visible state actually changed, not every frame.
            if (changed && this.m_emittingField != null)
            {
                this.m_emittingField.SetValue(this.Attachment, on);
            }

            // This runs every frame, but SetAIRegistered returns early when nothing changed. The
            // AI manager is therefore only called when the phase flips.
            SetAIRegistered(on && this.RegisterWithAI);
        }

        // Registers or deregisters the light with the AI manager as the phase
        // changes, so the AI only sees the light while it is on.
        private void SetAIRegistered(bool registered)
        {
            if (registered == this.m_aiRegistered)
            {
                return;
            }
            // m_aiRegistered is left as it was here, so the call is tried again next frame once a
            // manager exists.
            if (GM.CurrentAIManager == null || this.Attachment == null || this.Attachment.Light == null)
            {
                return;
            }
            if (registered)
            {
                GM.CurrentAIManager.RegisterSpotLight(this.Attachment.Light);
            }
            else
            {
                GM.CurrentAIManager.DeregisterSpotLight(this.Attachment.Light);
            }
            this.m_aiRegistered = registered;
        }

        // Deregisters the light from the AI if the script is switched off.
        private void OnDisable()
        {
            SetAIRegistered(false);
            // Re-enabling then restarts strobing at the on phase with the timer at zero.
            this.m_wasStrobing = false;
        }
    }
}
