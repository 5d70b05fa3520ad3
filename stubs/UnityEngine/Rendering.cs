// Stand-in for UnityEngine's Camera, Material, Shader, textures, sprites, meshes and renderers (no drawing).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Rendering types that hold data but draw nothing: Camera.main scans the engine's objects,
    /// shader property names get ids counting up from 1, and materials keep float values and
    /// keywords in order.
    /// </summary>
    public class Camera : Behaviour
    {
        // First active, enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Objects)
                {
                    if (go.CompareTag("MainCamera") && go.activeInHierarchy && !go.isDestroyed)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled)
                        {
                            return c;
                        }
                    }
                }
                return null;
            }
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> Ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            if (!Ids.TryGetValue(name, out int id))
            {
                id = Ids.Count + 1;
                Ids[name] = id;
            }
            return id;
        }

        internal static string NameOfID(int id) => Ids.First(p => p.Value == id).Key;

        /// <summary>
        /// Every name gives a new shader here, while Unity returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public enum MaterialPropertyType
    {
        Float
    }

    public class Material : Object
    {
        Dictionary<int, float> floats = new Dictionary<int, float>();
        List<string> keywords = new List<string>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader?.name ?? "";
        }

        public Shader shader { get; set; }

        // The keywords enabled, in order of enabling.
        public string[] shaderKeywords => keywords.ToArray();

        public void SetFloat(int id, float value) => floats[id] = value;
        public float GetFloat(string property) => floats.TryGetValue(Shader.PropertyToID(property), out float v) ? v : 0f;

        // The properties set on this material, in order of setting (no shader source to list them from).
        public string[] GetPropertyNames(MaterialPropertyType type) => floats.Keys.Select(Shader.NameOfID).ToArray();

        public void EnableKeyword(string keyword)
        {
            if (!keywords.Contains(keyword))
            {
                keywords.Add(keyword);
            }
        }

        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }
        public int height { get; }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture?.name ?? "" };
    }

    public class Mesh : Object
    {
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] sharedMaterials = new Material[0];

        // A copy of the array, as Unity gives; assigning replaces it.
        public Material[] materials
        {
            get => (Material[])sharedMaterials.Clone();
            set => sharedMaterials = value == null ? new Material[0] : (Material[])value.Clone();
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }
}
