// Stand-in for UnityEngine's Resources and asset import: reads .prefab/.asset JSON and plain files from Application.dataPath.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        // path: relative to Application.dataPath, no extension.
        public static Object Load(string path, Type systemTypeInstance)
        {
            // The path is joined to Application.dataPath directly, whereas Unity looks it up only
            // inside folders named Resources.
            string full = Path.Combine(Application.dataPath, path);
            string dir = Path.GetDirectoryName(full);
            string stem = Path.GetFileName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string[] files = Directory.GetFiles(dir, stem + ".*");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                if (Path.GetFileNameWithoutExtension(file) == stem)
                {
                    Object o = AssetFiles.Load(file, systemTypeInstance);
                    if (o != null)
                    {
                        return o;
                    }
                }
            }
            return null;
        }

        // Loaded assets stay cached: nothing to free without a renderer.
        public static void UnloadUnusedAssets()
        {
        }
    }

    internal static class AssetFiles
    {
        static readonly Dictionary<(string, Type), Object> Cache = new Dictionary<(string, Type), Object>();
        static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();

        // Loads a file by extension; the same object comes back for the same file and kind.
        internal static Object Load(string file, Type wanted)
        {
            wanted ??= typeof(Object);
            if (!File.Exists(file))
            {
                return null;
            }
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Type kind;
            if (ext == ".prefab")
            {
                kind = typeof(GameObject);
            }
            else if (ext == ".asset")
            {
                kind = typeof(ScriptableObject);
            }
            else if (ext == ".json" || ext == ".bytes")
            {
                kind = typeof(TextAsset);
            }
            else if (ext == ".png")
            {
                kind = wanted == typeof(Sprite) ? typeof(Sprite) : typeof(Texture2D);
            }
            else if (ext == ".wav")
            {
                kind = typeof(AudioClip);
            }
            else
            {
                return null;
            }
            string key = Path.GetFullPath(file);
            if (!Cache.TryGetValue((key, kind), out Object asset))
            {
                string stem = Path.GetFileNameWithoutExtension(file);
                if (kind == typeof(GameObject))
                {
                    asset = LoadPrefab(key, stem);
                }
                else if (kind == typeof(ScriptableObject))
                {
                    asset = LoadScriptable(key, stem, wanted);
                }
                else
                {
                    // Images become a 1x1 texture and WAV files an empty AudioClip without their
                    // data being read, while Unity imports the real pixels and samples.
                    asset = kind == typeof(TextAsset) ? new TextAsset(File.ReadAllBytes(file))
                        : kind == typeof(Sprite) ? Sprite.Create((Texture2D)Load(file, typeof(Texture2D)), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f))
                        : kind == typeof(Texture2D) ? new Texture2D(1, 1)
                        : new AudioClip();
                    asset.name = stem;
                    Cache[(key, kind)] = asset;
                }
            }
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(wanted))
            {
                return go.GetComponent(wanted);
            }
            return asset != null && wanted.IsInstanceOfType(asset) ? asset : null;
        }

        static ScriptableObject LoadScriptable(string file, string stem, Type wanted)
        {
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
            ScriptableObject so = NewScriptable(doc.RootElement, wanted, null);
            if (so != null)
            {
                so.name = stem;
                Cache[(file, typeof(ScriptableObject))] = so;
            }
            return so;
        }

        // An asset, or a sub-asset kept in its asset's file: an object of its "type" (else the
        // wanted type) with its fields set.
        static ScriptableObject NewScriptable(JsonElement json, Type wanted, GameObject root)
        {
            string typeName = json.TryGetProperty("type", out JsonElement t) ? t.GetString() : null;
            Type type = typeName != null ? FindType(typeName, typeof(ScriptableObject)) : wanted;
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogError("Unknown asset type " + (typeName ?? wanted.Name));
                return null;
            }
            ScriptableObject so = ScriptableObject.CreateInstance(type);
            SetFields(so, json, root);
            return so;
        }

        // Prefabs stay outside the scene: never found, never awake.
        static GameObject LoadPrefab(string file, string stem)
        {
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
            var pending = new List<(Component, JsonElement)>();
            GameObject root = Build(doc.RootElement, stem, pending);
            Cache[(file, typeof(GameObject))] = root;
            foreach ((Component c, JsonElement json) in pending)
            {
                SetFields(c, json, root);
            }
            return root;
        }

        static GameObject Build(JsonElement node, string defaultName, List<(Component, JsonElement)> pending)
        {
            var go = new GameObject(node.TryGetProperty("name", out JsonElement n) ? n.GetString() : defaultName, false);
            if (node.TryGetProperty("position", out JsonElement position))
            {
                go.transform.localPosition = (Vector3)Convert(position, typeof(Vector3), null);
            }
            if (node.TryGetProperty("components", out JsonElement comps))
            {
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    string typeName = c.GetProperty("type").GetString();
                    Type type = FindType(typeName, typeof(Component));
                    if (type == null)
                    {
                        Debug.LogError("Unknown component type " + typeName + " on " + go.name);
                        continue;
                    }
                    pending.Add((type == typeof(Transform) ? go.transform : go.AddComponent(type), c));
                }
            }
            if (node.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement c in children.EnumerateArray())
                {
                    Transform child = Build(c, "GameObject", pending).transform;
                    child.parentT = go.transform;
                    go.transform.children.Add(child);
                }
            }
            return go;
        }

        // Public or [SerializeField] fields (base classes included); a settable public property otherwise.
        static void SetFields(object target, JsonElement json, GameObject root)
        {
            Type type = target.GetType();
            foreach (JsonProperty prop in json.EnumerateObject())
            {
                if (prop.Name == "type")
                {
                    continue;
                }
                FieldInfo field = Array.Find(Cloner.Fields(type), f => f.Name == prop.Name);
                PropertyInfo property = field == null ? type.GetProperty(prop.Name, BindingFlags.Instance | BindingFlags.Public) : null;
                if (field != null)
                {
                    field.SetValue(target, Convert(prop.Value, field.FieldType, root));
                }
                else if (property != null && property.CanWrite)
                {
                    // Unity's serializer fills fields only; falling back to a public settable
                    // property, and so running its setter, is this loader's own behaviour.
                    property.SetValue(target, Convert(prop.Value, property.PropertyType, root));
                }
                else
                {
                    Debug.LogWarning("No field " + prop.Name + " on " + type.Name);
                }
            }
        }

        static object Convert(JsonElement e, Type t, GameObject root)
        {
            if (e.ValueKind == JsonValueKind.Null)
            {
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            }
            if (t == typeof(string))
            {
                return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            }
            if (t == typeof(bool))
            {
                return e.GetBoolean();
            }
            if (t.IsEnum)
            {
                return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
            }
            if (t.IsPrimitive || t == typeof(decimal))
            {
                return System.Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
            }
            if (t == typeof(Vector2) || t == typeof(Vector3))
            {
                var v = new Vector3(e[0].GetSingle(), e[1].GetSingle(), e.GetArrayLength() > 2 ? e[2].GetSingle() : 0);
                return t == typeof(Vector2) ? (Vector2)v : v;
            }
            bool isList = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
            if (t.IsArray || isList)
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                foreach (JsonElement x in e.EnumerateArray())
                {
                    list.Add(Convert(x, et, root));
                }
                if (isList)
                {
                    return list;
                }
                Array arr = Array.CreateInstance(et, list.Count);
                list.CopyTo(arr, 0);
                return arr;
            }
            if (e.ValueKind == JsonValueKind.Object && typeof(ScriptableObject).IsAssignableFrom(t))
            {
                return NewScriptable(e, t, root);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return Reference(e.GetString(), t, root);
            }
            object obj = Cloner.New(t);
            SetFields(obj, e, root);
            return obj;
        }

        // "#" = prefab root, "#a.b" = child path from the root; any other string is a Resources path.
        static Object Reference(string s, Type t, GameObject root)
        {
            if (!s.StartsWith("#"))
            {
                return Resources.Load(s, t);
            }
            Transform at = root?.transform;
            foreach (string part in s.Substring(1).Split('.', StringSplitOptions.RemoveEmptyEntries))
            {
                at = at?.children.Find(c => c.name == part);
            }
            if (at == null)
            {
                Debug.LogWarning("No object at " + s + " in " + root?.name);
                return null;
            }
            return typeof(Component).IsAssignableFrom(t) ? at.gameObject.GetComponent(t) : at.gameObject;
        }

        // A full name, or a short class name deriving from baseType, over every loaded assembly.
        internal static Type FindType(string name, Type baseType)
        {
            if (Types.TryGetValue(name, out Type found))
            {
                return found;
            }
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                found = asm.GetType(name);
                if (found == null)
                {
                    foreach (Type t in asm.GetTypes())
                    {
                        if (t.Name == name && baseType.IsAssignableFrom(t))
                        {
                            found = t;
                            break;
                        }
                    }
                }
                if (found != null && baseType.IsAssignableFrom(found))
                {
                    break;
                }
                found = null;
            }
            if (found != null)
            {
                Types[name] = found;
            }
            return found;
        }
    }
}
