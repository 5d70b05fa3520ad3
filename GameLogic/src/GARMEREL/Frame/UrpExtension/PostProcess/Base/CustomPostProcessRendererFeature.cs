/*
 * Plugs custom volume effects into the URP renderer. Create builds two passes, one before and one
 * after the built-in post processing. AddRenderPasses hands each pass the camera color target and
 * enqueues it. Each pass walks the current volume stack, sets up every custom effect of its point,
 * and renders each active one into a temporary texture before copying it back.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace UrpExtension.PostProcess.Base
{
    /// <summary>
    /// Runs the volume stack's custom post processes: one pass per point.
    /// </summary>
    public class CustomPostProcessRendererFeature : ScriptableRendererFeature
    {
        private CustomPostProcessPass[] passes;

        public override void Create()
        {
            passes = new[]
            {
                new CustomPostProcessPass(CustomPostProcessPoint.BeforePostProcess, RenderPassEvent.BeforeRenderingPostProcessing),
                new CustomPostProcessPass(CustomPostProcessPoint.AfterPostProcess, RenderPassEvent.AfterRenderingPostProcessing),
            };
        }

        public override void AddRenderPasses(ScriptableRenderer renderer, ref RenderingData renderingData)
        {
            foreach (var pass in passes)
            {
                // The target is refreshed on every call, so each pass uses the renderer currently
                // being set up.
                pass.Setup(renderer.cameraColorTarget);
                renderer.EnqueuePass(pass);
            }
        }

        /// <summary>
        /// Disposes the volume stack's custom post processes, so each frees what its Setup made.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            foreach (var component in VolumeManager.instance.stack.components)
            {
                if (component is CustomPostProcessBase process)
                {
                    process.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Sets up each custom post process of its point and renders each active one from the camera's
    /// target into a temporary texture and back.
    /// </summary>
    public class CustomPostProcessPass : ScriptableRenderPass
    {
        /// <summary>
        /// Both passes share this one property id. Each effect gets and releases the texture within
        /// a single loop step, so no two uses overlap.
        /// </summary>
        private static readonly int TEMP_TEXTURE = Shader.PropertyToID("_CustomPostProcessTemp");

        private CustomPostProcessPoint point;
        private RenderTargetIdentifier target;

        public CustomPostProcessPass(CustomPostProcessPoint point, RenderPassEvent passEvent)
        {
            this.point = point;
            renderPassEvent = passEvent;
        }

        public void Setup(RenderTargetIdentifier target)
        {
            this.target = target;
        }

        public override void Execute(ScriptableRenderContext context, ref RenderingData renderingData)
        {
            var cmd = CommandBufferPool.Get("CustomPostProcess");
            foreach (var component in VolumeManager.instance.stack.components)
            {
                if (!(component is CustomPostProcessBase process) || process.ProcessPoint != point)
                {
                    continue;
                }

                // Setup runs even for effects that then turn out inactive, because IsActive is
                // asked only after it.
                process.Setup();
                if (!process.IsActive())
                {
                    continue;
                }

                // A width and height of -1 mean the camera's pixel size, so the temporary texture
                // matches the target.
                cmd.GetTemporaryRT(TEMP_TEXTURE, -1, -1);
                process.Render(cmd, ref renderingData, target, TEMP_TEXTURE);
                // Copying back makes each effect's output the next effect's input on the same
                // target.
                cmd.Blit(TEMP_TEXTURE, target);
                cmd.ReleaseTemporaryRT(TEMP_TEXTURE);
            }
            context.ExecuteCommandBuffer(cmd);
            CommandBufferPool.Release(cmd);
        }
    }
}
