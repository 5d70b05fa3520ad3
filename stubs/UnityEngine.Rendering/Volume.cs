// Stand-in for the SRP volume framework: VolumeComponent, volume parameters, VolumeManager and VolumeStack.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering
{
    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class VolumeComponentMenuForRenderPipelineAttribute : Attribute
    {
        public VolumeComponentMenuForRenderPipelineAttribute(string menu, params Type[] pipelineTypes)
        {
            this.menu = menu;
            this.pipelineTypes = pipelineTypes;
        }

        public string menu { get; }

        public Type[] pipelineTypes { get; }
    }

    [Serializable]
    public class VolumeParameter<T>
    {
        [SerializeField] protected T m_Value;

        public bool overrideState;

        public VolumeParameter()
        {
        }

        public VolumeParameter(T value, bool overrideState = false)
        {
            m_Value = value;
            this.overrideState = overrideState;
        }

        public virtual T value
        {
            get => m_Value;
            set => m_Value = value;
        }

        public static implicit operator T(VolumeParameter<T> prop) => prop.value;
    }

    [Serializable]
    public class BoolParameter : VolumeParameter<bool>
    {
        public BoolParameter(bool value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    [Serializable]
    public class IntParameter : VolumeParameter<int>
    {
        public IntParameter(int value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    [Serializable]
    public class FloatParameter : VolumeParameter<float>
    {
        public FloatParameter(float value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    // Value kept within min..max, on construction, on set and on read.
    [Serializable]
    public class ClampedFloatParameter : FloatParameter
    {
        public float min;
        public float max;

        public ClampedFloatParameter(float value, float min, float max, bool overrideState = false)
            : base(value, overrideState)
        {
            this.min = min;
            this.max = max;
            this.value = value;
        }

        public override float value
        {
            get => Math.Max(min, Math.Min(max, m_Value));
            set => m_Value = Math.Max(min, Math.Min(max, value));
        }
    }

    [Serializable]
    public class ClampedIntParameter : IntParameter
    {
        public int min;
        public int max;

        public ClampedIntParameter(int value, int min, int max, bool overrideState = false)
            : base(value, overrideState)
        {
            this.min = min;
            this.max = max;
            this.value = value;
        }

        public override int value
        {
            get => Math.Max(min, Math.Min(max, m_Value));
            set => m_Value = Math.Max(min, Math.Min(max, value));
        }
    }

    // The set of volume components in effect; the caller adds them (no volume blending here).
    public class VolumeStack
    {
        private readonly List<VolumeComponent> list = new List<VolumeComponent>();

        // Every component, in order of adding.
        public IReadOnlyList<VolumeComponent> components => list;

        public void Add(VolumeComponent component)
        {
            if (component != null && !list.Contains(component))
            {
                list.Add(component);
            }
        }

        // Returns the component of exactly type T, creating and adding it when missing.
        public T AddComponent<T>() where T : VolumeComponent
        {
            var found = list.FirstOrDefault(c => c.GetType() == typeof(T)) as T;
            if (found == null)
            {
                found = ScriptableObject.CreateInstance<T>();
                list.Add(found);
            }
            return found;
        }

        // Exact type first, else the first component deriving from T; null when none.
        public T GetComponent<T>() where T : VolumeComponent =>
            (list.FirstOrDefault(c => c.GetType() == typeof(T)) ?? list.FirstOrDefault(c => c is T)) as T;
    }

    public class VolumeManager
    {
        public static VolumeManager instance { get; } = new VolumeManager();

        public VolumeStack stack { get; set; } = new VolumeStack();
    }
}
