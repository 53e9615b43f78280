/*
 * Drives parts of a laser or light model from the attachment's option values. Update polls the
 * controller's Setting, LaserColor and Zero indices and calls ApplyComponents only when one
 * differs from its cached value. ApplyComponents reads each LaserLightComponent's own option
 * index, turns it into a float, and passes it with the interpolation style and axis to the
 * controller's SetComponentState. A component bound to any other option type is therefore
 * reapplied only when one of those three changes, or through ForceRefresh, which OnEnable calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FistVR
{
    // Moves a transform according to the value of a laser or light option.
    [Serializable]
    public class LaserLightComponent
    {
        public LaserLightOptionType OptionType;
        public Transform Geo;
        public FVRPhysicalObject.InterpStyle Interp;
        public FVRPhysicalObject.Axis Axis;
        public bool UsesIncrementalValues;
        public float IncrementalValue;
        public List<float> Values;
    }

    public class LaserLightComponents : MonoBehaviour
    {
        public LaserLightAttachment Controller;
        public List<LaserLightComponent> Components;

        /// <summary>
        /// -1 means nothing has been seen yet, so it differs from any non-negative index on the
        /// first comparison.
        /// </summary>
        private int m_lastSetting = -1;
        private int m_lastColor = -1;
        private int m_lastZero = -1;

        private void Awake()
        {
            // Controller may be set in the Inspector; otherwise it is looked up on this
            // GameObject. If it stays null, Update and ApplyComponents do nothing.
            if (this.Controller == null)
            {
                this.Controller = base.GetComponent<LaserLightAttachment>();
            }
        }

        private void OnEnable()
        {
            ForceRefresh();
        }

        private void Update()
        {
            if (this.Controller == null)
            {
                return;
            }

            int setting = this.Controller.GetIndexValueOfOption(LaserLightOptionType.Setting);
            int color = this.Controller.GetIndexValueOfOption(LaserLightOptionType.LaserColor);
            int zero = this.Controller.GetIndexValueOfOption(LaserLightOptionType.Zero);
            if (setting != this.m_lastSetting || color != this.m_lastColor || zero != this.m_lastZero)
            {
                this.m_lastSetting = setting;
                this.m_lastColor = color;
                this.m_lastZero = zero;
                ApplyComponents();
            }
        }

        // Forget the last option values and apply the components now.
        public void ForceRefresh()
        {
            this.m_lastSetting = -1;
            this.m_lastColor = -1;
            this.m_lastZero = -1;
            ApplyComponents();
        }

        // Move each configured component to the transform the current option value calls for.
        public void ApplyComponents()
        {
            if (this.Controller == null || this.Components == null)
            {
                return;
            }
            for (int i = 0; i < this.Components.Count; i++)
            {
                LaserLightComponent component = this.Components[i];
                if (component == null || component.Geo == null)
                {
                    continue;
                }
                int state = this.Controller.GetIndexValueOfOption(component.OptionType);
                float value;
                if (component.UsesIncrementalValues)
                {
                    // Incremental mode scales the index with no range check: an IncrementalValue
                    // of 15 and an index of 2 give 30.
                    value = component.IncrementalValue * state;
                }
                else
                {
                    // An index outside Values skips this component and leaves Geo where it was;
                    // with three values, index 3 is skipped.
                    if (component.Values == null || state < 0 || state >= component.Values.Count)
                    {
                        continue;
                    }
                    value = component.Values[state];
                }
                this.Controller.SetComponentState(component.Geo, value, component.Interp, component.Axis);
            }
        }
    }
}
