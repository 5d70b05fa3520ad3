// Stand-in for UnityEngine.Rendering command recording: RenderTargetIdentifier, CommandBuffer(Pool), ScriptableRenderContext, CoreUtils.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering
{
    public enum BuiltinRenderTextureType
    {
        None = 0,
        CameraTarget = 2,
    }

    // Names a render target: a built-in target or a shader property id (value equality).
    public readonly record struct RenderTargetIdentifier(BuiltinRenderTextureType type, int nameID)
    {
        public RenderTargetIdentifier(BuiltinRenderTextureType type) : this(type, -1)
        {
        }

        public RenderTargetIdentifier(int nameID) : this(BuiltinRenderTextureType.None, nameID)
        {
        }

        public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type) => new RenderTargetIdentifier(type);

        public static implicit operator RenderTargetIdentifier(int nameID) => new RenderTargetIdentifier(nameID);

        public static implicit operator RenderTargetIdentifier(string name) => new RenderTargetIdentifier(Shader.PropertyToID(name));
    }

    // Records the commands asked of it; nothing is drawn.
    public class CommandBuffer
    {
        public readonly record struct BlitCommand(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material material, int pass);

        public string name { get; set; } = "";

        public readonly List<BlitCommand> blits = new List<BlitCommand>();

        // Ids of temporary targets got and not yet released.
        public readonly HashSet<int> temporaryRTs = new HashSet<int>();

        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat = null, int pass = -1) =>
            blits.Add(new BlitCommand(source, dest, mat, pass));

        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer = 0) => temporaryRTs.Add(nameID);

        // Releasing an id that was never got does nothing.
        public void ReleaseTemporaryRT(int nameID) => temporaryRTs.Remove(nameID);

        public void Clear()
        {
            blits.Clear();
            temporaryRTs.Clear();
        }

        public CommandBuffer Copy()
        {
            var copy = new CommandBuffer { name = name };
            copy.blits.AddRange(blits);
            copy.temporaryRTs.UnionWith(temporaryRTs);
            return copy;
        }
    }

    public static class CommandBufferPool
    {
        private static readonly Stack<CommandBuffer> pool = new Stack<CommandBuffer>();

        public static CommandBuffer Get() => Get("");

        public static CommandBuffer Get(string name)
        {
            var cmd = pool.Count > 0 ? pool.Pop() : new CommandBuffer();
            cmd.name = name;
            return cmd;
        }

        // Clears the buffer and keeps it for a later Get.
        public static void Release(CommandBuffer buffer)
        {
            buffer.Clear();
            pool.Push(buffer);
        }
    }

    // Records a copy of each executed command buffer (in order), as the real context copies the commands.
    public class ScriptableRenderContext
    {
        public readonly List<CommandBuffer> executedCommandBuffers = new List<CommandBuffer>();

        public void ExecuteCommandBuffer(CommandBuffer commandBuffer) => executedCommandBuffers.Add(commandBuffer.Copy());

        // Every blit executed through this context.
        public IEnumerable<CommandBuffer.BlitCommand> blits => executedCommandBuffers.SelectMany(c => c.blits);
    }

    public static class CoreUtils
    {
        // Null (and an error log) when the shader is not found.
        public static Material CreateEngineMaterial(string shaderPath)
        {
            var shader = Shader.Find(shaderPath);
            if (shader == null)
            {
                Debug.LogError("Cannot create required material because shader " + shaderPath + " could not be found");
                return null;
            }
            return new Material(shader);
        }

        public static void SetKeyword(Material material, string keyword, bool state)
        {
            if (state)
            {
                material.EnableKeyword(keyword);
            }
            else
            {
                material.DisableKeyword(keyword);
            }
        }

        public static void Destroy(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (Application.isPlaying)
            {
                Object.Destroy(obj);
            }
            else
            {
                Object.DestroyImmediate(obj);
            }
        }
    }
}
