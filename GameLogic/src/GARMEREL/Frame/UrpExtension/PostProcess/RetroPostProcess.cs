/*
 * A full-screen retro effect for URP volumes. Volume parameters are copied into a material built
 * from a hidden shader, and the source is blitted to the destination through that material in one
 * pass. The material is created lazily in Setup, decides IsActive together with intensity, and is
 * destroyed in Dispose. The pixel and color-level steps are switched on and off by shader
 * keywords.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UrpExtension.PostProcess.Base;

namespace GARMEREL.Frame.UrpExtension.PostProcess
{
    [System.Serializable]
    [VolumeComponentMenuForRenderPipeline("Custom-Post-processing/Test", typeof(UniversalRenderPipeline))]
    public class RetroPostProcess : CustomPostProcessBase
    {
        /// <summary>
        /// Property ids are computed once, so each frame sets values by id instead of by name.
        /// </summary>
        static readonly int BLACK_MIN_THRESHOLD = Shader.PropertyToID("_BlackMinThreshold");
        static readonly int COLOR = Shader.PropertyToID("_Color");
        static readonly int DOWN_SAMPLE = Shader.PropertyToID("_DownSample");
        static readonly int COLOR_OFFSET_THRESHOLD = Shader.PropertyToID("_ColorOffsetThreshold");
        static readonly int COLOR_OFFSET_PIXEL= Shader.PropertyToID("_ColorOffsetPixel");
        static readonly int LEVEL_COUNT= Shader.PropertyToID("_LevelCount");
        
        private RenderTargetHandle tempTexture;
        private RenderTargetHandle tempTexture2;

        /// <summary>
        /// Intensity is read only by IsActive; at 0 the effect counts as inactive.
        /// </summary>
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0, 0, 1);
        public ClampedFloatParameter blackMinThreshold = new ClampedFloatParameter(0,0,1);
        public BoolParameter isPixel=new BoolParameter(false);
        public IntParameter downSampleCount = new IntParameter(2);
        public ClampedFloatParameter colorOffsetThreshold = new ClampedFloatParameter(1, 0, 1);
        public IntParameter colorOffsetPixcel = new IntParameter(1);
        public VolumeParameter<CustomPostProcessPoint> processPoint = new VolumeParameter<CustomPostProcessPoint>();
        public BoolParameter useColorLevel=new BoolParameter(false);
        /// <summary>
        /// The volume clamps this to the 4 to 256 range before it reaches the shader.
        /// </summary>
        public ClampedIntParameter levelCount = new ClampedIntParameter(16,4,256);


        public override CustomPostProcessPoint ProcessPoint => processPoint.value;

        private Material material;
        const string SHADER_NAME = "Hidden/Custom Post Process/Retro Post Process";
        public override void Setup()
        {
            // Created once and reused; further Setup calls keep the existing material.
            if(material == null)
            {
                material = CoreUtils.CreateEngineMaterial(SHADER_NAME);
            }
        }

        public override bool IsActive()
        {
            return material != null && intensity.value > 0f;
        }

        public override void Render(CommandBuffer cmd, ref RenderingData renderingData, RenderTargetIdentifier source, RenderTargetIdentifier destination)
        {
            // Skips rendering if Setup has not yet produced a material.
            if (material == null)
            {
                return;
            }
            material.SetFloat(BLACK_MIN_THRESHOLD, blackMinThreshold.value);
            material.SetFloat(COLOR_OFFSET_THRESHOLD, colorOffsetThreshold.value);
            material.SetFloat(COLOR_OFFSET_PIXEL, colorOffsetPixcel.value);
            // Enables or disables the _PIXEL keyword on the material to match isPixel;
            // _COLOR_LEVEL below follows useColorLevel the same way.
            CoreUtils.SetKeyword(material, "_PIXEL", isPixel.value);
            // Sent as a reciprocal scale: a count of 2 becomes 0.5 and 4 becomes 0.25; a count of
            // 0 gives infinity through float division.
            material.SetFloat(DOWN_SAMPLE, 1/(float)downSampleCount.value);
            CoreUtils.SetKeyword(material, "_COLOR_LEVEL", useColorLevel.value);
            
            // The parameter converts implicitly to its int value, which is then passed to the
            // shader as a float.
            material.SetFloat(LEVEL_COUNT, levelCount);

            
            cmd.Blit(source, destination, material);
            
            cmd.ReleaseTemporaryRT(tempTexture.id);
            cmd.ReleaseTemporaryRT(tempTexture2.id);
        }

        public override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Frees the engine material that Setup made with CreateEngineMaterial.
            CoreUtils.Destroy(material);
        }
    }
}
