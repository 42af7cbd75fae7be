// Stand-in for TextMesh Pro (TMPro.TMP_InputField): text with onValueChanged on a change; no keyboard editing.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected TMP_Text m_TextComponent;
        [SerializeField] protected string m_Text = "";
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public OnChangeEvent onValueChanged { get => m_OnValueChanged ?? (m_OnValueChanged = new OnChangeEvent()); set => m_OnValueChanged = value; }

        /// <summary>Setting a different text fires onValueChanged (and shows it in textComponent).</summary>
        public string text { get => m_Text; set => SetText(value, true); }

        protected virtual void SetText(string value, bool sendCallback)
        {
            value = value ?? "";
            if (m_Text == value) return;
            m_Text = value;
            if (m_TextComponent != null) m_TextComponent.text = value;
            if (sendCallback) onValueChanged.Invoke(m_Text);
        }
    }
}
