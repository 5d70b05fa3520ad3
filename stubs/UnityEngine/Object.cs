// Stand-in for UnityEngine's Object, GameObject, Component, Behaviour and MonoBehaviour: the scene object model.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Scene object model: an object compares equal to null once it is marked destroyed, and a
    /// GameObject keeps its Transform in slot 0 with other components after it in order of adding,
    /// which is the list every component lookup walks. Name and tag searches walk the engine's
    /// object list instead. Activation and enabling changes are passed to the engine for refresh
    /// only when they change a value. A coroutine runs its first step at once and is handed to the
    /// engine only if it has not finished.
    /// </summary>
    public class Object
    {
        [NonSerialized] string objectName = "";
        [NonSerialized] internal bool isDestroyed;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        static bool IsNull(Object o) => o is null || o.isDestroyed;

        // A destroyed object compares equal to null, like Unity's.
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => ReferenceEquals(this, other) || other is null && isDestroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Engine.MarkDestroy(obj, 0f);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.keepOnLoad = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool inScene;
        internal bool keepOnLoad;
        string tagName = "Untagged";

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool scene)
        {
            this.name = name;
            var t = new Transform();
            t.gameObject = this;
            components.Add(t);
            if (scene)
            {
                inScene = true;
                Engine.Objects.Add(this);
            }
        }

        public Transform transform => (Transform)components[0];
        /// <summary>
        /// Any int is stored as the layer here, while Unity accepts only 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => activeFlag;
        public bool activeInHierarchy => activeFlag && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public string tag
        {
            get => tagName;
            // Any string is taken as a tag here and null becomes Untagged, whereas Unity rejects a
            // tag that is not defined in its tag manager.
            set => tagName = value ?? "Untagged";
        }

        public bool CompareTag(string t) => tagName == t;

        public void SetActive(bool value)
        {
            if (activeFlag != value)
            {
                activeFlag = value;
                Engine.Refresh(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            if (c is Transform t)
            {
                // A RectTransform takes the place of the plain Transform.
                t.CopyFrom(transform);
                components[0] = t;
            }
            else
            {
                components.Add(c);
            }
            if (c is Behaviour b && inScene)
            {
                Engine.RefreshBehaviour(b);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        // Root first, then depth-first pre-order; inactive objects are skipped unless asked for.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, includeInactive, list);
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.Objects)
            {
                if (go.name == name && !go.isDestroyed && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in Engine.Objects)
            {
                if (go.tagName == tag && !go.isDestroyed && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] GameObject owner;

        public GameObject gameObject
        {
            get => owner;
            internal set => owner = value;
        }

        public Transform transform => owner.transform;

        public override string name
        {
            get => owner.name;
            set => owner.name = value;
        }

        public bool CompareTag(string t) => owner.CompareTag(t);
        public T GetComponent<T>() => owner.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        [NonSerialized] internal bool onEnableSent;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag != value)
                {
                    enabledFlag = value;
                    if (gameObject.inScene)
                    {
                        Engine.RefreshBehaviour(this);
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            c.Step();
            if (!c.done)
            {
                Engine.Coroutines.Add(c);
            }
            return c;
        }
    }
}
