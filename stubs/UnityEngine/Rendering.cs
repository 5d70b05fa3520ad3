// Stand-in for UnityEngine's Camera, Material, Shader, textures, sprites, meshes and renderers (no drawing).
using System;
using System.Collections.Generic;

namespace UnityEngine;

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

    public static Shader Find(string name) => new Shader { name = name };
}

public class Material : Object
{
    Dictionary<int, float> floats = new Dictionary<int, float>();
    HashSet<string> keywords = new HashSet<string>();

    public Material(Shader shader)
    {
        this.shader = shader;
        name = shader?.name ?? "";
    }

    public Material(Material source)
    {
        shader = source.shader;
        name = source.name;
        floats = new Dictionary<int, float>(source.floats);
        keywords = new HashSet<string>(source.keywords);
    }

    public Shader shader { get; set; }

    public void SetFloat(string property, float value) => floats[Shader.PropertyToID(property)] = value;
    public void SetFloat(int id, float value) => floats[id] = value;
    public float GetFloat(string property) => GetFloat(Shader.PropertyToID(property));
    public float GetFloat(int id) => floats.TryGetValue(id, out float v) ? v : 0f;
    public void EnableKeyword(string keyword) => keywords.Add(keyword);
    public void DisableKeyword(string keyword) => keywords.Remove(keyword);
    public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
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
    public Texture2D texture { get; private set; }
    public Rect rect { get; private set; }
    public Vector2 pivot { get; private set; }

    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
        new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name ?? "" };
}

public class Mesh : Object
{
}

public class Renderer : Component
{
    [SerializeField] Material[] sharedMaterials = new Material[0];

    public bool enabled { get; set; } = true;

    // A copy of the array, as Unity gives; assigning replaces it.
    public Material[] materials
    {
        get => (Material[])sharedMaterials.Clone();
        set => sharedMaterials = value == null ? new Material[0] : (Material[])value.Clone();
    }

    public Material material
    {
        get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null;
        set
        {
            if (sharedMaterials.Length == 0)
            {
                sharedMaterials = new Material[1];
            }
            sharedMaterials[0] = value;
        }
    }
}

public class MeshRenderer : Renderer
{
}

public class SpriteRenderer : Renderer
{
    public Sprite sprite { get; set; }
}
