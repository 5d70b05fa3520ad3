/*
 * Defines what the renderer feature needs from each custom effect: its insertion point, a Setup it
 * runs each time the pass executes, an IsActive check made after that Setup, and a Render into a
 * command buffer from a source to a destination. Dispose follows the standard pattern with an
 * empty virtual hook.
 */
using System;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace UrpExtension.PostProcess.Base
{
    /// <summary>
    /// 自定义后处理的插入点
    /// </summary>
    public enum CustomPostProcessPoint
    {
        BeforePostProcess,
        AfterPostProcess,
    }

    /// <summary>
    /// A volume component that CustomPostProcessRendererFeature sets up and renders at its point.
    /// </summary>
    public abstract class CustomPostProcessBase : VolumeComponent, IDisposable
    {
        public abstract CustomPostProcessPoint ProcessPoint { get; }

        public abstract void Setup();

        public abstract bool IsActive();

        public abstract void Render(CommandBuffer cmd, ref RenderingData renderingData, RenderTargetIdentifier source, RenderTargetIdentifier destination);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public virtual void Dispose(bool disposing)
        {
        }
    }
}
