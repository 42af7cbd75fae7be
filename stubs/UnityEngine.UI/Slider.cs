// Stand-in for Unity UI (UnityEngine.UI.Slider): value clamped to [minValue, maxValue] (rounded when wholeNumbers), onValueChanged only on a change.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Only value and onValueChanged are exposed: there are no min, max or wholeNumbers properties,
    /// no SetValueWithoutNotify and no dragging, unlike Unity's Slider.
    /// </summary>
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get => m_OnValueChanged ?? (m_OnValueChanged = new SliderEvent()); set => m_OnValueChanged = value; }
        public virtual float value { get => m_WholeNumbers ? (float)Math.Round(m_Value, MidpointRounding.ToEven) : m_Value; set => Set(value); }

        protected virtual void Set(float input)
        {
            var newValue = ClampValue(input);
            if (m_Value == newValue) return;
            m_Value = newValue;
            onValueChanged.Invoke(newValue);
        }

        private float ClampValue(float input)
        {
            var v = input < m_MinValue ? m_MinValue : input > m_MaxValue ? m_MaxValue : input;
            return m_WholeNumbers ? (float)Math.Round(v, MidpointRounding.ToEven) : v;
        }
    }
}
