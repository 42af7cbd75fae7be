// Stand-in for Unity's event system (UnityEngine.Events.UnityEvent, UnityAction): runtime listeners only, invoked in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    /// <summary>Runtime listeners are not serialized, so Instantiate gives the copy an empty list (as Unity does for runtime listeners).</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private List<Delegate> m_Calls;
        private List<Delegate> Calls => m_Calls ?? (m_Calls = new List<Delegate>());

        protected void AddCall(Delegate call) { if (call != null) Calls.Add(call); }
        protected void RemoveCall(Delegate call) { if (call != null) m_Calls?.RemoveAll(c => c.Equals(call)); }

        /// <summary>A snapshot: listeners added or removed during Invoke take effect from the next Invoke.</summary>
        protected Delegate[] PrepareInvoke() => m_Calls == null || m_Calls.Count == 0 ? Array.Empty<Delegate>() : m_Calls.ToArray();

        public void RemoveAllListeners() => m_Calls?.Clear();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() { foreach (var c in PrepareInvoke()) ((UnityAction)c)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0) { foreach (var c in PrepareInvoke()) ((UnityAction<T0>)c)(arg0); }
    }
}
