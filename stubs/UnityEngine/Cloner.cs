// Stand-in for UnityEngine's Object.Instantiate: deep copy of a hierarchy with references remapped to the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly object Skip = new object();
        static readonly Dictionary<Type, FieldInfo[]> FieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original)
        {
            if (original is null || original.isDestroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            // Only a GameObject or a Component gets past this cast, while Unity's Instantiate also
            // copies other Objects such as a ScriptableObject.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c)
                {
                    CopyFields(c, pair.Value, map, 0);
                }
            }
            // Into the scene, then wake.
            Enter(copy);
            Engine.Refresh(copy);
            return map[original];
        }

        static void Enter(GameObject go)
        {
            go.inScene = true;
            Engine.Objects.Add(go);
            foreach (Transform child in go.transform.children)
            {
                Enter(child.gameObject);
            }
        }

        // Objects and components are made fresh (initialisers run) outside the scene.
        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false) { layer = src.layer, tag = src.tag, activeFlag = src.activeFlag };
            map[src] = go;
            foreach (Component c in src.components)
            {
                map[c] = c is Transform && c.GetType() == typeof(Transform) ? go.transform : go.AddComponent(c.GetType());
            }
            foreach (Transform child in src.transform.children)
            {
                Transform t = CopyTree(child.gameObject, map).transform;
                t.parentT = go.transform;
                go.transform.children.Add(t);
            }
            return go;
        }

        // Unity-serialized fields: public or [SerializeField], not readonly, not [NonSerialized], no delegates;
        // the engine stand-ins' own state fields are copied too.
        internal static FieldInfo[] Fields(Type type)
        {
            if (!FieldCache.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                            && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Object).Assembly))
                        {
                            list.Add(f);
                        }
                    }
                }
                fields = list.ToArray();
                FieldCache[type] = fields;
            }
            return fields;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                object v = Copy(f.GetValue(src), map, depth);
                if (v != Skip)
                {
                    f.SetValue(dst, v);
                }
            }
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null field is kept null here, whereas Unity's serializer gives a null field of a
            // [Serializable] class a new default instance when it copies.
            if (v is null || v is string)
            {
                return v;
            }
            if (v is Object u)
            {
                return map.TryGetValue(u, out Object m) ? m : u;
            }
            Type t = v.GetType();
            if (t.IsValueType)
            {
                return v;
            }
            if (v is Delegate)
            {
                return Skip;
            }
            if (depth > 10)
            {
                return Skip;
            }
            if (v is Array a)
            {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = Copy(a.GetValue(i), map, depth + 1);
                    r.SetValue(e == Skip ? null : e, i);
                }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    object e = Copy(item, map, depth + 1);
                    if (e != Skip)
                    {
                        r.Add(e);
                    }
                }
                return r;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !t.FullName.StartsWith("System."))
            {
                object r = New(t);
                CopyFields(v, r, map, depth + 1);
                return r;
            }
            return Skip;
        }

        internal static object New(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
    }
}
