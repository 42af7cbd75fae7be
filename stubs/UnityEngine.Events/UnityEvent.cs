// Stand-in for Unity's event system (UnityEngine.Events.UnityEvent, UnityAction; UnityEditor.Events.UnityEventTools): inspector (persistent) listeners, then runtime listeners, invoked in order.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Unity's enum also has EventDefined, Object and String modes, which this stub lacks.
    /// </summary>
    public enum PersistentListenerMode { Void, Int, Float, Bool }

    /// <summary>An inspector listener: a method of a target object, called by name with no or a stored argument.</summary>
    [Serializable]
    internal class PersistentCall
    {
        /// <summary>
        /// Unity also stores a call state for each listener and skips those switched Off; this stub
        /// keeps none, so every stored call with a live target runs.
        /// </summary>
        [SerializeField] internal Object m_Target;
        [SerializeField] internal string m_MethodName;
        [SerializeField] internal PersistentListenerMode m_Mode;
        [SerializeField] internal int m_IntArgument;
        [SerializeField] internal float m_FloatArgument;
        [SerializeField] internal bool m_BoolArgument;
    }

    /// <summary>
    /// Persistent listeners are serialized (Instantiate copies them and remaps targets inside the copy);
    /// runtime listeners are not, so the copy gets an empty list (as Unity does). Persistent ones run first.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> m_Calls;
        private List<Delegate> Calls => m_Calls ?? (m_Calls = new List<Delegate>());

        protected void AddCall(Delegate call) { if (call != null) Calls.Add(call); }
        protected void RemoveCall(Delegate call) { if (call != null) m_Calls?.RemoveAll(c => c.Equals(call)); }

        /// <summary>A snapshot: listeners added or removed during Invoke take effect from the next Invoke.</summary>
        protected Delegate[] PrepareInvoke() => m_Calls == null || m_Calls.Count == 0 ? Array.Empty<Delegate>() : m_Calls.ToArray();

        /// <summary>Removes the runtime listeners only, as in Unity.</summary>
        public void RemoveAllListeners() => m_Calls?.Clear();

        internal void AddPersistent(PersistentCall call) => (m_PersistentCalls ?? (m_PersistentCalls = new List<PersistentCall>())).Add(call);

        /// <summary>Calls each persistent listener whose target is alive, by name, on the target.</summary>
        protected void InvokePersistent()
        {
            if (m_PersistentCalls == null) return;
            foreach (var call in m_PersistentCalls.ToArray())
            {
                if (call.m_Target == null || string.IsNullOrEmpty(call.m_MethodName)) continue;
                Type[] types; object[] args;
                switch (call.m_Mode)
                {
                    case PersistentListenerMode.Void: types = Type.EmptyTypes; args = Array.Empty<object>(); break;
                    case PersistentListenerMode.Bool: types = new[] { typeof(bool) }; args = new object[] { call.m_BoolArgument }; break;
                    case PersistentListenerMode.Int: types = new[] { typeof(int) }; args = new object[] { call.m_IntArgument }; break;
                    default: types = new[] { typeof(float) }; args = new object[] { call.m_FloatArgument }; break;
                }
                var method = FindMethod(call.m_Target.GetType(), call.m_MethodName, types);
                if (method == null)
                {
                    Debug.LogError($"Persistent listener: no method {call.m_MethodName} on {call.m_Target.GetType().Name}");
                    continue;
                }
                try { method.Invoke(call.m_Target, args); }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        static MethodInfo FindMethod(Type type, string name, Type[] types)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var t = type; t != null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(flags | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    var ps = m.GetParameters();
                    if (ps.Length != types.Length) continue;
                    bool ok = true;
                    for (int i = 0; i < ps.Length && ok; i++) ok = ps[i].ParameterType.IsAssignableFrom(types[i]);
                    if (ok) return m;
                }
            }
            return null;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke()
        {
            InvokePersistent();
            foreach (var c in PrepareInvoke()) ((UnityAction)c)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0)
        {
            InvokePersistent();
            foreach (var c in PrepareInvoke()) ((UnityAction<T0>)c)(arg0);
        }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine;
    using UnityEngine.Events;

    /// <summary>Editor tools that add inspector listeners, as a scene file holds them: the delegate's target must be a UnityEngine.Object.</summary>
    public static class UnityEventTools
    {
        static PersistentCall Call(Delegate d, PersistentListenerMode mode)
        {
            if (d == null) throw new ArgumentNullException(nameof(d));
            if (!(d.Target is Object target) || d.Method.IsStatic)
                throw new ArgumentException("Could not register callback " + d.Method.Name + ": its target must be a UnityEngine.Object");
            return new PersistentCall { m_Target = target, m_MethodName = d.Method.Name, m_Mode = mode };
        }

        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) => unityEvent.AddPersistent(Call(call, PersistentListenerMode.Void));
        public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call) => unityEvent.AddPersistent(Call(call, PersistentListenerMode.Void));

        public static void AddBoolPersistentListener(UnityEventBase unityEvent, UnityAction<bool> call, bool argument)
        {
            var c = Call(call, PersistentListenerMode.Bool); c.m_BoolArgument = argument; unityEvent.AddPersistent(c);
        }

        public static void AddIntPersistentListener(UnityEventBase unityEvent, UnityAction<int> call, int argument)
        {
            var c = Call(call, PersistentListenerMode.Int); c.m_IntArgument = argument; unityEvent.AddPersistent(c);
        }

        public static void AddFloatPersistentListener(UnityEventBase unityEvent, UnityAction<float> call, float argument)
        {
            var c = Call(call, PersistentListenerMode.Float); c.m_FloatArgument = argument; unityEvent.AddPersistent(c);
        }
    }
}
