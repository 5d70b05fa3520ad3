// Stand-in for TextMeshPro: TMP_Text / TextMeshProUGUI (text) and TMP_Dropdown (options, value, change event).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        public List<OptionData> options = new List<OptionData>();

        [SerializeField] private int m_Value;

        public DropdownEvent onValueChanged = new DropdownEvent();

        // Index of the selected option, clamped to the options; a change raises onValueChanged.
        // With no options, or the same (clamped) index, nothing happens.
        public int value
        {
            get => m_Value;
            set
            {
                int index = Math.Max(0, Math.Min(options.Count - 1, value));
                if (options.Count == 0 || index == m_Value)
                {
                    return;
                }
                m_Value = index;
                onValueChanged.Invoke(m_Value);
            }
        }
    }
}
