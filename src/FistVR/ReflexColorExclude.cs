using System;
using UnityEngine;

namespace FistVR
{
    /// <summary>
    /// Makes one of a ReflexSightController's sight renderers ignore the reticle colour.
    ///
    /// Each frame, once the controller has written its property block to the renderer,
    /// this script replaces that block with one that keeps the reticle position and size
    /// and the illumination, but leaves out the colour, so the material's own colour is
    /// shown.
    ///
    /// Leave ExcludeReticleTexture unticked to take the reticle texture chosen by the
    /// controller's ReticleIndex; tick it to keep the texture of the renderer's own material.
    /// </summary>
    public class ReflexColorExclude : MonoBehaviour
    {
        [Tooltip("Optional. Auto-found on this object if left empty.")]
        public ReflexSightController Controller;

        [Tooltip("The renderer that should ignore the controller's colour. Should be one of the controller's Reflex Sight Renderers.")]
        public Renderer ExcludedRenderer;

        [Tooltip("If true, the renderer also ignores the reticle texture chosen by the controller's ReticleIndex and keeps the texture of its own material.")]
        public bool ExcludeReticleTexture = true;

        // Must match the property names used by ReflexSightController.
        private const string PosSizeProp = "_ReticlePosSize";
        private const string MainTexProp = "_MainTex";
        private const string IntensityProp = "_ReticleIntensity";
        private const string ThermalProp = "_ThermalDisableAlphaBlend";

        // Written by this script so it can tell its own property block apart from the
        // one the controller sets.
        private const string MarkerProp = "_ReflexColorExcludeMarker";

        /// <summary>
        /// One block is reused every frame.
        /// </summary>
        private MaterialPropertyBlock m_block;

        /// <summary>
        /// Without a controller or renderer the script turns itself off and LateUpdate never runs.
        /// </summary>
        private void Start()
        {
            if (this.Controller == null)
            {
                this.Controller = GetComponent<ReflexSightController>();
            }
            if (this.Controller == null || this.ExcludedRenderer == null)
            {
                Debug.LogError("ReflexColorExclude: needs a ReflexSightController and an ExcludedRenderer on " + name, this);
                this.enabled = false;
                return;
            }

            this.m_block = new MaterialPropertyBlock();
        }

        // Runs after the controller's Update, so the block set here is the last one.
        private void LateUpdate()
        {
            this.ExcludedRenderer.GetPropertyBlock(this.m_block);

            // Already written by us and not overwritten since, so nothing to do.
            if (this.m_block.GetFloat(MarkerProp) > 0.5f)
            {
                return;
            }

            // Until the controller has set the size, there is nothing to pass on.
            Vector4 posSize = this.m_block.GetVector(PosSizeProp);
            // A property missing from the block reads as a zero vector, so a zero size means the
            // controller has not written yet.
            if (posSize.z <= 0f)
            {
                return;
            }

            // Rebuild the block without the colour, so the material's own colour is shown.
            // The controller's thermal flag is kept, as the position and size are.
            float thermal = this.m_block.GetFloat(ThermalProp);
            this.m_block.Clear();
            this.m_block.SetFloat(ThermalProp, thermal);
            this.m_block.SetVector(PosSizeProp, posSize);

            // Only the upper bound of ReticleIndex is checked before indexing.
            if (!this.ExcludeReticleTexture)
            {
                // Take the reticle texture the controller chose with ReticleIndex.
                if (this.Controller.Reticles != null && this.Controller.Reticles.Count > 0
                    && this.Controller.ReticleIndex < this.Controller.Reticles.Count)
                {
                    this.m_block.SetTexture(MainTexProp, this.Controller.Reticles[this.Controller.ReticleIndex].ReticleTexture);
                }
            }

            if (this.Controller.ReticleIlluminations != null && this.Controller.ReticleIlluminations.Count > 0
                && this.Controller.ReticleIlluminationIndex < this.Controller.ReticleIlluminations.Count)
            {
                this.m_block.SetFloat(IntensityProp, this.Controller.ReticleIlluminations[this.Controller.ReticleIlluminationIndex]);
            }

            // A later block from the controller that lacks this marker reads 0 here, so the
            // rebuild runs again on the next frame.
            this.m_block.SetFloat(MarkerProp, 1f);
            this.ExcludedRenderer.SetPropertyBlock(this.m_block);
        }
    }
}
