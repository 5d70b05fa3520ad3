// Stand-in for Unity's player loop: the driver (EngineLoop), Time, message dispatch, destruction and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.AddressableAssets;
using UnityEngine.Rendering.Universal;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static float FrameTime = 0.02f;

        public static bool IsRunning { get; internal set; }

        public static void Begin()
        {
            Application.isPlaying = true;
            IsRunning = true;
        }

        public static void Frame()
        {
            Time.frameTime += FrameTime;
            Time.deltaTimeNow = FrameTime;
            Input.BeginFrame();
            Addressables.CompletePending();
            while (Time.fixedTime + 1e-6 < Time.frameTime)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Physics.Step(Time.fixedDeltaTime);
                Engine.Broadcast("FixedUpdate");
                Physics.Triggers();
                Time.inFixedStep = false;
            }
            Engine.RunStarts();
            Engine.Broadcast("Update");
            Engine.StepCoroutines();
            Engine.Broadcast("LateUpdate");
            Engine.DestroyMarked();
            UniversalRenderPipeline.RenderMainCamera();
            Input.EndFrame();
            Time.frameCount++;
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n && IsRunning; i++)
            {
                Frame();
            }
        }

        public static void RunSeconds(float seconds) => RunFrames((int)Math.Ceiling(seconds / FrameTime - 1e-4));

        // Destroys every object, kept ones included (OnDestroy runs), restarts the clock and disposes
        // the render pipeline.
        public static void Shutdown()
        {
            // OnApplicationQuit is never sent before the objects are torn down, unlike Unity on
            // quitting.
            foreach (GameObject go in Engine.Objects.ToArray())
            {
                if (go.transform.parent is null)
                {
                    Engine.DestroyNow(go);
                }
            }
            Engine.Coroutines.Clear();
            Engine.Marked.Clear();
            Input.EndFrame();
            Time.frameTime = Time.fixedTime = 0;
            Time.frameCount = 0;
            IsRunning = false;
            Application.isPlaying = false;
            UniversalRenderPipeline.Dispose();
        }
    }

    public static class Time
    {
        internal static double frameTime;
        internal static double fixedTime;
        internal static float deltaTimeNow;
        internal static bool inFixedStep;

        public static float time => (float)(inFixedStep ? fixedTime : frameTime);
        public static float deltaTime => inFixedStep ? fixedDeltaTime : deltaTimeNow;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double due)> Marked = new List<(Object, double)>();
        static readonly List<Behaviour> AwakeOrder = new List<Behaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();

        // Message lookup by name, private or public, through base classes; cached per type.
        static MethodInfo Find(Type type, string message)
        {
            if (!Methods.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null && t != typeof(Component); t = t.BaseType)
                {
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (mi.Name == message && !mi.IsAbstract)
                        {
                            m = mi;
                            break;
                        }
                    }
                }
                Methods[(type, message)] = m;
            }
            return m;
        }

        internal static void Send(object target, string message, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), message);
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException?.ToString());
            }
        }

        // Brings the behaviours of an object and its children up to date with the active state.
        internal static void Refresh(GameObject go)
        {
            if (!go.inScene || go.isDestroyed)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b)
                {
                    RefreshBehaviour(b);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        internal static void RefreshBehaviour(Behaviour b)
        {
            if (b.isDestroyed || !b.gameObject.inScene)
            {
                return;
            }
            if (!b.awoken && b.gameObject.activeInHierarchy)
            {
                b.awoken = true;
                AwakeOrder.Add(b);
                Send(b, "Awake");
            }
            bool on = !b.isDestroyed && b.enabledFlag && b.gameObject.activeInHierarchy;
            if (on && !b.onEnableSent)
            {
                b.onEnableSent = true;
                Send(b, "OnEnable");
            }
            else if (!on && b.onEnableSent)
            {
                b.onEnableSent = false;
                Send(b, "OnDisable");
            }
        }

        internal static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (Behaviour b in AwakeOrder.ToArray())
                {
                    if (!b.started && b.onEnableSent && !b.isDestroyed)
                    {
                        b.started = true;
                        any = true;
                        Send(b, "Start");
                    }
                }
                AwakeOrder.RemoveAll(b => b.started || b.isDestroyed);
            }
        }

        internal static void Broadcast(string message)
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (go.isDestroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour b && b.started && b.onEnableSent && !b.isDestroyed)
                    {
                        Send(b, message);
                    }
                }
            }
        }

        // Sends to every awoken behaviour on the object (Unity sends trigger messages to disabled ones too).
        internal static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && b.awoken && !b.isDestroyed)
                {
                    Send(b, message, arg);
                }
            }
        }

        internal static void StepCoroutines()
        {
            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (c.owner.isDestroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                }
                if (!c.done && c.Ready)
                {
                    c.Step();
                }
            }
            Coroutines.RemoveAll(c => c.done);
        }

        internal static void MarkDestroy(Object obj, float delay)
        {
            if (!(obj is null) && !obj.isDestroyed)
            {
                Marked.Add((obj, Time.frameTime + delay));
            }
        }

        internal static void DestroyMarked()
        {
            foreach (var m in Marked.ToArray())
            {
                if (m.due <= Time.frameTime + 1e-6)
                {
                    Marked.Remove(m);
                    DestroyNow(m.obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.isDestroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyTree(go);
                go.transform.parentT?.children.Remove(go.transform);
                go.transform.parentT = null;
            }
            else if (obj is Component c)
            {
                // Any component, a Transform too, is retired and removed here, while Unity refuses
                // to destroy a Transform on its own.
                Retire(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.isDestroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Retire(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            go.isDestroyed = true;
            Objects.Remove(go);
        }

        static void Retire(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.onEnableSent)
                {
                    b.onEnableSent = false;
                    Send(b, "OnDisable");
                }
                if (b.awoken)
                {
                    Send(b, "OnDestroy");
                }
            }
            c.isDestroyed = true;
        }
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        double resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready => Time.frameTime + 1e-6 >= resumeAt;

        // Runs the routine to its next yield: null waits a frame, WaitForSeconds its time.
        internal void Step()
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                done = true;
                return;
            }
            done = !more;
            // Any other yielded value, a nested IEnumerator, Coroutine or WaitForEndOfFrame
            // included, waits just one frame here, while Unity waits for the nested routine or the
            // matching point in the frame.
            if (more && routine.Current is WaitForSeconds w)
            {
                resumeAt = Time.frameTime + w.seconds;
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
