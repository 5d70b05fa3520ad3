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
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // Invokes onClick with no check, while Unity's Button fires it only when the button is
            // active and interactable.
            onClick.Invoke();
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Slider : Selectable
    {
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;

        public float minValue
        {
            get => m_MinValue;
            set { m_MinValue = value; m_Value = Clamp(m_Value); }
        }

        public float maxValue
        {
            get => m_MaxValue;
            set { m_MaxValue = value; m_Value = Clamp(m_Value); }
        }

        // Clamped to minValue..maxValue.
        public float value
        {
            get => Clamp(m_Value);
            set => m_Value = Clamp(value);
        }

        private float Clamp(float v) => Math.Max(m_MinValue, Math.Min(m_MaxValue, v));
    }
}
