// Stand-in for the SRP volume framework: Volume, VolumeProfile, VolumeComponent, volume parameters,
// VolumeManager and VolumeStack.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public class VolumeComponent : ScriptableObject
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class VolumeComponentMenuForRenderPipelineAttribute : Attribute
    {
        /// <summary>
        /// Both arguments are dropped in this stub; Unity keeps the menu path and the pipeline
        /// types for the editor's component menu.
        /// </summary>
        public VolumeComponentMenuForRenderPipelineAttribute(string menu, params Type[] pipelineTypes)
        {
        }
    }

    [Serializable]
    public class VolumeParameter<T>
    {
        [SerializeField] protected T m_Value;

        public VolumeParameter()
        {
        }

        public VolumeParameter(T value)
        {
            m_Value = value;
        }

        public virtual T value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        public static implicit operator T(VolumeParameter<T> prop)
        {
            return prop.value;
        }
    }

    [Serializable]
    public class BoolParameter : VolumeParameter<bool>
    {
        public BoolParameter(bool value) : base(value)
        {
        }
    }

    [Serializable]
    public class IntParameter : VolumeParameter<int>
    {
        public IntParameter(int value) : base(value)
        {
        }
    }

    // Value kept within min..max, on construction and on set.
    [Serializable]
    public class ClampedParameter<T> : VolumeParameter<T> where T : IComparable<T>
    {
        public T min;
        public T max;

        public ClampedParameter(T value, T min, T max)
        {
            this.min = min;
            this.max = max;
            this.value = value;
        }

        public override T value
        {
            get { return m_Value; }
            set { m_Value = value.CompareTo(min) < 0 ? min : value.CompareTo(max) > 0 ? max : value; }
        }
    }

    [Serializable]
    public class ClampedFloatParameter : ClampedParameter<float>
    {
        public ClampedFloatParameter(float value, float min, float max) : base(value, min, max)
        {
        }
    }

    [Serializable]
    public class ClampedIntParameter : ClampedParameter<int>
    {
        public ClampedIntParameter(int value, int min, int max) : base(value, min, max)
        {
        }
    }

    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        /// <summary>
        /// Adding a type the profile already holds gives a second copy in this stub, whereas
        /// Unity's VolumeProfile.Add throws InvalidOperationException.
        /// </summary>
        public T Add<T>() where T : VolumeComponent
        {
            var component = CreateInstance<T>();
            components.Add(component);
            return component;
        }
    }

    // Every volume is global: once enabled, its profile's components are the stack (no blending).
    public class Volume : MonoBehaviour
    {
        public VolumeProfile profile;

        void OnEnable()
        {
            VolumeManager.instance.stack.components = profile.components;
        }
    }

    // The components in effect; they stay after their volume goes, as Unity's stack does.
    public class VolumeStack
    {
        public IReadOnlyList<VolumeComponent> components { get; internal set; } = new List<VolumeComponent>();
    }

    public class VolumeManager
    {
        public static VolumeManager instance { get; } = new VolumeManager();

        public VolumeStack stack { get; } = new VolumeStack();
    }
}
