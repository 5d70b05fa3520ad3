// Stand-in for UnityEngine.Rendering command recording: RenderTargetIdentifier, CommandBuffer(Pool), ScriptableRenderContext, CoreUtils.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum BuiltinRenderTextureType
    {
        None = 0,
        CameraTarget = 2,
    }

    // Names a render target: a built-in target or a shader property id.
    public struct RenderTargetIdentifier
    {
        public BuiltinRenderTextureType type;
        public int nameID;

        public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type)
        {
            return new RenderTargetIdentifier { type = type, nameID = -1 };
        }

        public static implicit operator RenderTargetIdentifier(int nameID)
        {
            return new RenderTargetIdentifier { type = BuiltinRenderTextureType.None, nameID = nameID };
        }
    }

    // Records the blits asked of it; nothing is drawn.
    public class CommandBuffer
    {
        public struct BlitCommand
        {
            public RenderTargetIdentifier source;
            public RenderTargetIdentifier dest;
            public Material material;
        }

        public readonly List<BlitCommand> blits = new List<BlitCommand>();

        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat = null)
        {
            blits.Add(new BlitCommand { source = source, dest = dest, material = mat });
        }

        // Temporary targets: nothing to allocate without a renderer.
        public void GetTemporaryRT(int nameID, int width, int height)
        {
        }

        public void ReleaseTemporaryRT(int nameID)
        {
        }
    }

    public static class CommandBufferPool
    {
        private static readonly Stack<CommandBuffer> pool = new Stack<CommandBuffer>();

        /// <summary>
        /// The name is ignored in this stub, whereas Unity's pool gives the buffer that name.
        /// </summary>
        public static CommandBuffer Get(string name)
        {
            return pool.Count > 0 ? pool.Pop() : new CommandBuffer();
        }

        // Clears the buffer and keeps it for a later Get.
        public static void Release(CommandBuffer buffer)
        {
            buffer.blits.Clear();
            pool.Push(buffer);
        }
    }

    // Records every blit of the command buffers it executes, in order.
    public class ScriptableRenderContext
    {
        public readonly List<CommandBuffer.BlitCommand> blits = new List<CommandBuffer.BlitCommand>();

        public void ExecuteCommandBuffer(CommandBuffer commandBuffer)
        {
            blits.AddRange(commandBuffer.blits);
        }
    }

    public static class CoreUtils
    {
        public static Material CreateEngineMaterial(string shaderPath)
        {
            return new Material(Shader.Find(shaderPath));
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
