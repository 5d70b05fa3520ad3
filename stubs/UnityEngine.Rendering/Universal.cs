// Stand-in for URP (UnityEngine.Rendering.Universal): renderer features, passes, camera data; passes run on demand and only record.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering.Universal
{
    public class UniversalRenderPipeline
    {
    }

    public enum RenderPassEvent
    {
        AfterRenderingOpaques = 300,
        BeforeRenderingPostProcessing = 550,
        AfterRenderingPostProcessing = 600,
    }

    public struct RenderTargetHandle
    {
        public int id { get; set; }

        public static readonly RenderTargetHandle CameraTarget = new RenderTargetHandle { id = -1 };

        public void Init(string shaderProperty) => id = Shader.PropertyToID(shaderProperty);
    }

    public struct CameraData
    {
        public Camera camera;
        public ScriptableRenderer renderer;
    }

    public struct RenderingData
    {
        public CameraData cameraData;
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

    public abstract class ScriptableRendererFeature : ScriptableObject
    {
        public bool isActive { get; private set; } = true;

        public void SetActive(bool active) => isActive = active;

        public abstract void Create();

        public abstract void AddRenderPasses(ScriptableRenderer renderer, ref RenderingData renderingData);
    }

    public class ScriptableRenderer
    {
        private readonly List<ScriptableRenderPass> queue = new List<ScriptableRenderPass>();

        public readonly List<ScriptableRendererFeature> rendererFeatures = new List<ScriptableRendererFeature>();

        public RenderTargetIdentifier cameraColorTarget { get; set; } = BuiltinRenderTextureType.CameraTarget;

        // Stand-in driver: calls Create on the feature, then keeps it for every Render.
        public void AddRendererFeature(ScriptableRendererFeature feature)
        {
            feature.Create();
            rendererFeatures.Add(feature);
        }

        public void EnqueuePass(ScriptableRenderPass pass) => queue.Add(pass);

        // Stand-in driver: one camera frame. Active features enqueue passes, which then execute
        // in renderPassEvent order (stable), and the queue is emptied.
        public void Render(ScriptableRenderContext context, ref RenderingData renderingData)
        {
            renderingData.cameraData.renderer = this;
            foreach (var feature in rendererFeatures.ToArray())
            {
                if (feature.isActive)
                {
                    feature.AddRenderPasses(this, ref renderingData);
                }
            }
            var passes = queue.OrderBy(p => p.renderPassEvent).ToList();
            queue.Clear();
            foreach (var pass in passes)
            {
                pass.Execute(context, ref renderingData);
            }
        }

        public ScriptableRenderContext Render(Camera camera)
        {
            var context = new ScriptableRenderContext();
            var data = new RenderingData { cameraData = new CameraData { camera = camera } };
            Render(context, ref data);
            return context;
        }
    }
}
