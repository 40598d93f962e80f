// Stand-in for the Unity engine (UnityEngine.UI): Dropdown, a list of options with the selected index.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text = "";

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                m_Text = text;
            }

            public string text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options
        {
            get { return m_Options; }
            set { m_Options = value; }
        }

        /// <summary>Index of the selected option, kept within the options (0 when there are none); a change raises onValueChanged.</summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                int newValue = m_Options.Count == 0 ? 0 : Mathf.Clamp(value, 0, m_Options.Count - 1);
                if (m_Value == newValue)
                {
                    return;
                }
                m_Value = newValue;
                m_OnValueChanged.Invoke(newValue);
            }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public void AddOptions(List<OptionData> options)
        {
            m_Options.AddRange(options);
        }

        /// <summary>Removes every option; the selection goes back to 0 without raising onValueChanged.</summary>
        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
        }
    }
}
