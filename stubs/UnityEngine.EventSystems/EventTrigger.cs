// Stand-in for Unity UI's EventTrigger (UnityEngine.EventSystems): runs the callbacks of its entries when the pointer enters its object (the one event the game wires).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { PointerEnter = 0 }

    public class EventTrigger : MonoBehaviour, IPointerEnterHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] private List<Entry> m_Delegates = new List<Entry>();
        public List<Entry> triggers { get => m_Delegates; set => m_Delegates = value; }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            foreach (var entry in m_Delegates) entry.callback?.Invoke(eventData);
        }
    }
}
