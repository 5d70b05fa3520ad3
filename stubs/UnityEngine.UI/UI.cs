// Stand-in for UnityEngine.UI: Graphic, Selectable, Button (click event), Image (sprite) and Slider (clamped value).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        // True while the control can take input: interactable, enabled and active in hierarchy.
        public bool IsInteractable() => interactable && enabled && gameObject.activeInHierarchy;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        // A click reaches the listeners only while the button can take input.
        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;

        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue
        {
            get => m_MinValue;
            set { m_MinValue = value; Set(m_Value); }
        }

        public float maxValue
        {
            get => m_MaxValue;
            set { m_MaxValue = value; Set(m_Value); }
        }

        // Clamped to minValue..maxValue; a change raises onValueChanged with the new value.
        public float value
        {
            get => Clamp(m_Value);
            set => Set(value);
        }

        private void Set(float input)
        {
            float old = m_Value;
            m_Value = Clamp(input);
            if (m_Value != old)
            {
                onValueChanged.Invoke(m_Value);
            }
        }

        private float Clamp(float v) => Math.Max(m_MinValue, Math.Min(m_MaxValue, v));
    }
}
