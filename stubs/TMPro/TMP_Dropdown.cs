// Stand-in for TextMesh Pro (TMPro.TMP_Dropdown): option list and selected index; onValueChanged only on a change; no pop-up list.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;
            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
            public string text { get => m_Text; set => m_Text = value; }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private TMP_Text m_CaptionText;
        [SerializeField] private int m_Value;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public TMP_Text captionText { get => m_CaptionText; set { m_CaptionText = value; RefreshShownValue(); } }
        public List<OptionData> options { get => m_Options ?? (m_Options = new List<OptionData>()); set { m_Options = value; RefreshShownValue(); } }
        // Setting it picks that option (clamped to the list) and fires onValueChanged on a change.
        public int value { get => m_Value; set => SetValue(value); }
        public DropdownEvent onValueChanged { get => m_OnValueChanged ?? (m_OnValueChanged = new DropdownEvent()); set => m_OnValueChanged = value; }

        public void SetValueWithoutNotify(int input) => SetValue(input, false);

        private void SetValue(int v, bool sendCallback = true)
        {
            if (v == m_Value || options.Count == 0) return;
            // The lower bound is always 0 here, while TextMesh Pro allows -1 when the dropdown has
            // a placeholder.
            m_Value = Math.Max(0, Math.Min(v, options.Count - 1));
            RefreshShownValue();
            if (sendCallback) onValueChanged.Invoke(m_Value);
        }

        /// <summary>Writes the selected option's text to captionText.</summary>
        public void RefreshShownValue()
        {
            if (m_CaptionText == null) return;
            // TextMesh Pro also updates the caption image and placeholder here; this stub sets
            // only the caption text.
            var data = options.Count > 0 && m_Value >= 0 ? options[Math.Max(0, Math.Min(m_Value, options.Count - 1))] : null;
            m_CaptionText.text = data?.text ?? "";
        }

        public void AddOptions(List<string> options) { foreach (var o in options) this.options.Add(new OptionData(o)); RefreshShownValue(); }
        public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }
    }
}
