// Stand-in for URP (UnityEngine.Rendering.Universal): the pipeline renders the main camera at the end of
// each frame of the player loop through the renderer asset's features; passes only record, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering.Universal
{
    public class UniversalRenderPipeline
    {
        // The renderer asset in the game's data folder (Unity finds it through the graphics settings).
        private const string RENDERER_ASSET = "universal_renderer";

        private static ScriptableRenderer renderer;

        // Stand-in extra: what the main camera's last frame executed.
        public static ScriptableRenderContext lastFrame { get; private set; }

        // Called by the player loop at the end of each frame; the renderer is made at the first.
        internal static void RenderMainCamera()
        {
            Camera camera = Camera.main;
            if (camera == null)
            {
                return;
            }
            if (renderer == null)
            {
                renderer = new ScriptableRenderer(Resources.Load<ScriptableRendererData>(RENDERER_ASSET));
            }
            lastFrame = new ScriptableRenderContext();
            var renderingData = new RenderingData();
            renderer.Render(lastFrame, ref renderingData);
        }

        // Called at shutdown: the renderer disposes its features.
        internal static void Dispose()
        {
            renderer?.Dispose();
            renderer = null;
            lastFrame = null;
        }
    }

    public enum RenderPassEvent
    {
        AfterRenderingOpaques = 300,
        BeforeRenderingPostProcessing = 550,
        AfterRenderingPostProcessing = 600,
    }

    public struct RenderTargetHandle
    {
        public int id { get; }
    }

    public struct RenderingData
    {
    }

    public class UniversalAdditionalCameraData : MonoBehaviour
    {
        public List<Camera> cameraStack = new List<Camera>();
    }

    public static class CameraExtensions
    {
        // The camera's additional data component, added when missing.
        public static UniversalAdditionalCameraData GetUniversalAdditionalCameraData(this Camera camera)
        {
            var data = camera.gameObject.GetComponent<UniversalAdditionalCameraData>();
            return data != null ? data : camera.gameObject.AddComponent<UniversalAdditionalCameraData>();
        }
    }

    public abstract class ScriptableRenderPass
    {
        public RenderPassEvent renderPassEvent { get; set; } = RenderPassEvent.AfterRenderingOpaques;

        public abstract void Execute(ScriptableRenderContext context, ref RenderingData renderingData);
    }

    // The renderer asset: the features its renderer runs.
    public class ScriptableRendererData : ScriptableObject
    {
        public List<ScriptableRendererFeature> rendererFeatures = new List<ScriptableRendererFeature>();
    }

    public abstract class ScriptableRendererFeature : ScriptableObject, IDisposable
    {
        public abstract void Create();

        public abstract void AddRenderPasses(ScriptableRenderer renderer, ref RenderingData renderingData);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public class ScriptableRenderer : IDisposable
    {
        private readonly List<ScriptableRendererFeature> features;
        private readonly List<ScriptableRenderPass> queue = new List<ScriptableRenderPass>();

        // Creates each feature of the renderer asset.
        public ScriptableRenderer(ScriptableRendererData data)
        {
            features = data.rendererFeatures;
            foreach (ScriptableRendererFeature feature in features)
            {
                feature.Create();
            }
        }

        public RenderTargetIdentifier cameraColorTarget => BuiltinRenderTextureType.CameraTarget;

        public void EnqueuePass(ScriptableRenderPass pass)
        {
            queue.Add(pass);
        }

        // One camera frame: the features enqueue passes, which then execute in renderPassEvent order.
        public void Render(ScriptableRenderContext context, ref RenderingData renderingData)
        {
            foreach (ScriptableRendererFeature feature in features)
            {
                feature.AddRenderPasses(this, ref renderingData);
            }
            List<ScriptableRenderPass> passes = queue.OrderBy(p => p.renderPassEvent).ToList();
            queue.Clear();
            foreach (ScriptableRenderPass pass in passes)
            {
                pass.Execute(context, ref renderingData);
            }
        }

        public void Dispose()
        {
            foreach (ScriptableRendererFeature feature in features)
            {
                feature.Dispose();
            }
        }
    }
}
