// Stand-in for UnityEngine's physics (colliders, rigidbodies, raycasts, triggers), Animator, audio and plain assets.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>
        /// Every collider is taken as an axis-aligned box at the transform position, ignoring
        /// rotation, scale and any centre, unlike Unity's real collider shapes.
        /// </summary>
        internal virtual Vector3 Size => Vector3.one;

        // Axis-aligned box of the collider's size centred at its transform position.
        internal bool Live => enabled && !isDestroyed && gameObject.inScene && gameObject.activeInHierarchy;
        internal Vector3 Min => transform.position - Size * 0.5f;
        internal Vector3 Max => transform.position + Size * 0.5f;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Vector3 Size => size;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
    }

    public struct RaycastHit
    {
        /// <summary>
        /// Only the collider is set, while Unity's RaycastHit also gives point, normal and
        /// distance.
        /// </summary>
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> Touching = new HashSet<(Collider, Collider)>();

        static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (GameObject go in Engine.Objects)
            {
                foreach (Component c in go.components)
                {
                    if (c is Collider col && col.Live)
                    {
                        list.Add(col);
                    }
                }
            }
            return list;
        }

        // Nearest hit among live colliders on layers in the mask; a ray starting inside a box does not hit it.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (Collider c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                float t = Enter(origin, d, c.Min, c.Max);
                if (t >= 0 && t <= maxDistance && t < best)
                {
                    best = t;
                    hitInfo = new RaycastHit { collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        // Slab test: distance at which the ray enters the box, or -1.
        static float Enter(Vector3 o, Vector3 d, Vector3 min, Vector3 max)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i])
                    {
                        return -1;
                    }
                    continue;
                }
                float a = (mins[i] - os[i]) / ds[i], b = (maxs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            return near <= far && near >= 0 ? near : -1;
        }

        // Moves non-kinematic bodies by their velocity.
        internal static void Step(float dt)
        {
            foreach (GameObject go in Engine.Objects.ToArray())
            {
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (rb != null && !rb.isKinematic && go.activeInHierarchy)
                {
                    // Bodies just move by their velocity, with none of the gravity, drag or
                    // collision response that Unity's Rigidbody has.
                    go.transform.position += rb.velocity * dt;
                }
            }
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 amin = a.Min, amax = a.Max, bmin = b.Min, bmax = b.Max;
            return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
        }

        // Enter when an overlap starts, Stay on each later step while it lasts.
        internal static void Triggers()
        {
            List<Collider> all = LiveColliders();
            var now = new List<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    // No Rigidbody is required here, while Unity sends trigger messages only when
                    // one of the pair has one.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(a, b))
                    {
                        now.Add(Touching.Contains((b, a)) ? (b, a) : (a, b));
                    }
                }
            }
            foreach ((Collider a, Collider b) in new List<(Collider, Collider)>(Touching))
            {
                if (!now.Contains((a, b)))
                {
                    // The pair is dropped without OnTriggerExit, which Unity sends when an overlap
                    // ends.
                    Touching.Remove((a, b));
                }
            }
            foreach ((Collider a, Collider b) in now)
            {
                Pair(a, b, Touching.Add((a, b)) ? "OnTriggerEnter" : "OnTriggerStay");
            }
        }

        static void Pair(Collider a, Collider b, string message)
        {
            Engine.SendToObject(a.gameObject, message, b);
            Engine.SendToObject(b.gameObject, message, a);
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        public float normalizedTime { get; internal set; }

        public bool IsName(string name) => name == state || name == "Base Layer." + state;
    }

    // Plays no clips: a played state reports normalizedTime 1 once a frame has passed since Play.
    public class Animator : Behaviour
    {
        string state = "";
        int playedFrame = -1;
        bool finished;

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            state = stateName;
            playedFrame = Time.frameCount;
            finished = normalizedTime >= 1f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo
        {
            state = state,
            normalizedTime = playedFrame >= 0 && (finished || Time.frameCount > playedFrame) ? 1f : 0f
        };
    }

    public class AudioClip : Object
    {
    }

    // Keeps the settings and a playing flag; makes no sound.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float pitch = 1f;
        public int priority = 128;
        public bool spatialize;
        public float spread;
        public float time;
        public float volume = 1f;
        public bool bypassEffects;
        public float dopplerLevel = 1f;
        public float maxDistance = 500f;
        public float minDistance = 1f;
        public bool playOnAwake = true;
        public float spatialBlend;
        public bool spatializePostEffects;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop, as no clip length ends it, while Unity clears it when a
        /// non-looping clip finishes.
        /// </summary>
        public void Play() => isPlaying = true;

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        public string text => Encoding.UTF8.GetString(data);
        public byte[] bytes => data;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            // Unlike Unity, no Awake or OnEnable is sent to the new instance.
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }
    }
}
