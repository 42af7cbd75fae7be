// Stand-in for the Unity engine (the player loop): lifecycle messages, frames, coroutines, Invoke, deferred Destroy, focus. Extra, not Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Game time always advances by this fixed step per Step call, whatever the wall-clock
        /// time; Unity measures each frame's real duration instead.
        /// </summary>
        const float DefaultDeltaTime = 1f / 30f;
        const double TimeEpsilon = 1e-6;
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static float s_DeltaTime = DefaultDeltaTime;
        internal static double s_Time;
        static int s_FrameCount;
        static int s_Suspend;
        static bool s_InEndOfFrame;
        static bool s_Focused, s_FocusWanted = true;
        internal static GameObject s_Constructing;

        static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        /// <summary>
        /// Scripts with equal execution order run here in creation order every frame; Unity leaves
        /// the order among such scripts unspecified.
        /// </summary>
        static readonly List<MonoBehaviour> s_Scripts = new List<MonoBehaviour>();   // sorted by execution order, then creation
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> s_TimedDestroy = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();

        sealed class InvokeEntry
        {
            public MonoBehaviour Owner; public string Name; public MethodInfo Method; public double Next; public float Rate; public bool Cancelled;
        }

        sealed class Messages
        {
            public MethodInfo Awake, OnEnable, OnDisable, OnDestroy, Start, Update, FixedUpdate, LateUpdate, OnApplicationQuit, OnApplicationFocus;
            public int Order;
        }

        // ---- public surface beyond Unity's API ----

        public static float DeltaTime
        {
            get => s_DeltaTime;
            set { if (!(value > 0f)) throw new ArgumentOutOfRangeException(nameof(value), "DeltaTime must be > 0"); s_DeltaTime = value; }
        }
        public static bool QuitRequested { get; private set; }

        public static event Action AfterFixedUpdate, AfterUpdate, AfterLateUpdate, OnReset;

        // Builds a scene: no Awake/OnEnable while build runs; afterwards every active component gets Awake then OnEnable,
        // ordered by [DefaultExecutionOrder], then creation.
        public static void LoadScene(Action build)
        {
            s_Suspend++;
            try { build(); }
            finally { s_Suspend--; }
            if (s_Suspend > 0) return;
            foreach (MonoBehaviour mb in s_Scripts.ToArray())
                if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Sync(mb);
            ProcessDestroys();
        }

        public static void Step()
        {
            s_FrameCount++;
            s_Time += s_DeltaTime;
            Input.BeginFrame();
            RunStarts();
            SendFocus();
            // FixedUpdate runs exactly once per Step, using the same step as Update; Unity runs it
            // zero, one or several times per frame, driven by Time.fixedDeltaTime.
            RunPhase(m => m.FixedUpdate);
            Raise(AfterFixedUpdate);
            RunPhase(m => m.Update);
            Raise(AfterUpdate);
            RunCoroutines(false);
            RunInvokes();
            RunPhase(m => m.LateUpdate);
            Raise(AfterLateUpdate);
            s_InEndOfFrame = true;
            try { RunCoroutines(true); } finally { s_InEndOfFrame = false; }
            // Destroy requests made during the frame take effect only here, after the end-of-frame
            // coroutines have resumed, so those coroutines still see such objects alive; Unity
            // completes destruction before rendering, which comes before WaitForEndOfFrame
            // resumes.
            ProcessDestroys();
            Input.EndFrame();
        }

        public static int Run(int frames)
        {
            int n = 0;
            while (n < frames && !QuitRequested) { Step(); n++; }
            return n;
        }

        public static void RunSeconds(float s) => Run((int)Math.Ceiling(s / s_DeltaTime - 1e-4));

        // Destroys every object at once, clears time, frames, quit and input, then raises OnReset.
        public static void Reset()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent is null) DestroyNow(go);
            foreach (GameObject go in s_GameObjects.ToArray()) DestroyNow(go);
            s_GameObjects.Clear(); s_Scripts.Clear(); s_Coroutines.Clear(); s_Invokes.Clear();
            s_PendingDestroy.Clear(); s_TimedDestroy.Clear();
            s_Time = 0; s_FrameCount = 0; s_Suspend = 0; s_DeltaTime = DefaultDeltaTime;
            QuitRequested = false;
            s_Focused = false; s_FocusWanted = true;
            Input.ResetState(); Application.ResetState(); Screen.ResetState(); Resources.ResetState();
            Raise(OnReset);
        }

        // ---- objects and components ----

        internal static void Register(GameObject go) => s_GameObjects.Add(go);

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (GameObject go in s_GameObjects.ToArray()) if (!go.m_Destroyed) yield return go;
        }

        internal static int RootIndex(Transform t)
        {
            int i = 0;
            foreach (GameObject go in s_GameObjects)
            {
                if (go.m_Destroyed || !(go.m_Transform.m_Parent is null)) continue;
                if (ReferenceEquals(go.m_Transform, t)) return i;
                i++;
            }
            return -1;
        }

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            bool wantGo = type.IsAssignableFrom(typeof(GameObject));
            foreach (GameObject go in AllGameObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (wantGo) yield return go;
                foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static Component CreateComponent(GameObject go, Type type)
        {
            GameObject prev = s_Constructing;
            s_Constructing = go;
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            finally { s_Constructing = prev; }
            c.m_GameObject = go;
            if (c is MonoBehaviour mb) { Cloner.FillDefaults(mb, typeof(MonoBehaviour)); AddScript(mb); }
            return c;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go.m_Destroyed) throw new InvalidOperationException("AddComponent on a destroyed GameObject");
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError($"AddComponent asking for invalid type {type}");
                return null;
            }
            if (type == typeof(Transform)) return go.m_Transform;
            if (type == typeof(RectTransform)) return go.m_Transform as RectTransform ?? ToRectTransform(go);
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && go.GetComponent(type) != null)
            {
                Debug.LogError($"Can't add component '{type.Name}' to {go.name} because it disallows multiple instances.");
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && !req.IsAbstract && go.GetComponent(req) == null) AddComponent(go, req);
            Component c = CreateComponent(go, type);
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb && go.activeInHierarchy) Sync(mb);
            return c;
        }

        static RectTransform ToRectTransform(GameObject go)
        {
            Transform old = go.m_Transform;
            var rt = (RectTransform)CreateComponent(go, typeof(RectTransform));
            rt.m_Parent = old.m_Parent;
            if (!(old.m_Parent is null)) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            foreach (Transform child in old.m_Children) child.m_Parent = rt;
            rt.m_Children.AddRange(old.m_Children);
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.SetLocalPosition(old.m_LocalPosition);
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
            return rt;
        }

        static void AddScript(MonoBehaviour mb)
        {
            int order = GetMessages(mb.GetType()).Order;
            int i = s_Scripts.Count;
            while (i > 0 && GetMessages(s_Scripts[i - 1].GetType()).Order > order) i--;
            s_Scripts.Insert(i, mb);
        }

        // ---- activation ----

        // Called when go's activeInHierarchy flipped (SetActive, SetParent, Instantiate).
        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            foreach (GameObject g in Subtree(go))
            {
                if (nowActive && !g.activeInHierarchy) continue;
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    if (!nowActive) StopCoroutines(mb, null);
                    Sync(mb);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && !mb.m_Destroyed) Sync(mb);
        }

        // Brings one script's Awake/OnEnable/OnDisable state in line with its GameObject and enabled flag.
        static void Sync(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            GameObject go = mb.m_GameObject;
            if (go.activeInHierarchy && !mb.m_Awoken)
            {
                if (s_Suspend > 0) return;
                mb.m_Awoken = true;
                Call(mb, GetMessages(mb.GetType()).Awake);
            }
            bool want = !mb.m_Destroyed && mb.m_Awoken && go.activeInHierarchy && mb.enabled;
            if (want && !mb.m_EnableCalled)
            {
                if (s_Suspend > 0) return;
                mb.m_EnableCalled = true;
                Call(mb, GetMessages(mb.GetType()).OnEnable);
            }
            else if (!want && mb.m_EnableCalled)
            {
                mb.m_EnableCalled = false;
                Call(mb, GetMessages(mb.GetType()).OnDisable);
            }
        }

        static List<GameObject> Subtree(GameObject root)
        {
            var list = new List<GameObject>();
            var stack = new Stack<Transform>();
            stack.Push(root.m_Transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                list.Add(t.m_GameObject);
                for (int i = t.m_Children.Count - 1; i >= 0; i--) stack.Push(t.m_Children[i]);
            }
            return list;
        }

        // ---- destruction ----

        internal static void RequestDestroy(Object obj, float delay)
        {
            if (!Object.IsAlive(obj) || obj.m_DestroyPending) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            if (delay > 0f) { s_TimedDestroy.Add(new KeyValuePair<Object, double>(obj, s_Time + delay)); return; }
            obj.m_DestroyPending = true;
            s_PendingDestroy.Add(obj);
        }

        static void ProcessDestroys()
        {
            for (int i = 0; i < s_TimedDestroy.Count; i++)
                if (s_TimedDestroy[i].Value <= s_Time + TimeEpsilon)
                {
                    RequestDestroy(s_TimedDestroy[i].Key, 0f);
                    s_TimedDestroy.RemoveAt(i--);
                }
            bool any = false;
            while (s_PendingDestroy.Count > 0)
            {
                Object[] batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
                any = true;
            }
            if (any)
            {
                s_GameObjects.RemoveAll(g => g.m_Destroyed);
                s_Scripts.RemoveAll(s => s.m_Destroyed);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj)) return;
            if (obj is GameObject go)
            {
                List<GameObject> tree = Subtree(go);
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb) BeginDestroy(mb);
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_Awoken) Call(mb, GetMessages(mb.GetType()).OnDestroy);
                go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
                go.m_Transform.m_Parent = null;
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_Components) c.m_Destroyed = true;
                    g.m_Destroyed = true;
                }
            }
            else if (obj is Component comp)
            {
                if (comp is Transform) return;
                if (comp is MonoBehaviour mb)
                {
                    BeginDestroy(mb);
                    if (mb.m_Awoken) Call(mb, GetMessages(mb.GetType()).OnDestroy);
                }
                comp.m_GameObject.m_Components.Remove(comp);
                comp.m_Destroyed = true;
            }
            else
            {
                if (obj is ScriptableObject) { CallMessage(obj, "OnDisable"); CallMessage(obj, "OnDestroy"); }
                obj.m_Destroyed = true;
            }
        }

        static void BeginDestroy(MonoBehaviour mb)
        {
            StopCoroutines(mb, null);
            CancelInvoke(mb, null);
            if (mb.m_EnableCalled)
            {
                mb.m_EnableCalled = false;
                Call(mb, GetMessages(mb.GetType()).OnDisable);
            }
        }

        // ---- quit ----

        internal static void RequestQuit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            SendToActiveScripts(m => m.OnApplicationQuit, null);
        }

        // An application message (quit, focus) goes to every active MonoBehaviour.
        static void SendToActiveScripts(Func<Messages, MethodInfo> message, object[] args)
        {
            foreach (MonoBehaviour mb in s_Scripts.ToArray())
                if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Call(mb, message(GetMessages(mb.GetType())), args);
        }

        // ---- focus ----

        internal static void RequestFocus(bool hasFocus) => s_FocusWanted = hasFocus;

        // The window gets the focus in the first frame, then as Application.SetFocus asks: each change sends
        // OnApplicationFocus to every active MonoBehaviour.
        static void SendFocus()
        {
            if (s_Focused == s_FocusWanted) return;
            s_Focused = s_FocusWanted;
            SendToActiveScripts(m => m.OnApplicationFocus, new object[] { s_Focused });
        }

        // ---- frame phases ----

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in s_Scripts.ToArray())
                {
                    if (mb.m_Started || mb.m_Destroyed || !mb.m_EnableCalled) continue;
                    mb.m_Started = true;
                    any = true;
                    MethodInfo start = GetMessages(mb.GetType()).Start;
                    if (start == null) continue;
                    object r = Call(mb, start);
                    if (r is IEnumerator routine && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) StartCoroutine(mb, routine);
                }
                if (!any) return;
            }
        }

        static void RunPhase(Func<Messages, MethodInfo> pick)
        {
            foreach (MonoBehaviour mb in s_Scripts.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_Started || !mb.m_EnableCalled) continue;
                MethodInfo m = pick(GetMessages(mb.GetType()));
                if (m != null) Call(mb, m);
            }
        }

        static void Raise(Action hooks)
        {
            if (hooks == null) return;
            foreach (Action a in hooks.GetInvocationList())
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co.m_Done) return;
            co.m_Done = true;
            ResumeWaiters(co);
        }

        // Stops the owner's coroutines running `routine` (all of them when routine is null).
        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
                if (!co.m_Done && ReferenceEquals(co.m_Owner, owner) && (routine == null || ReferenceEquals(co.m_Routine, routine)))
                    StopCoroutine(co);
        }

        // Runs the routine to its next yield and records what it waits on.
        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                bool more;
                try { more = co.m_Routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, co.m_Owner); more = false; }
                if (co.m_Done) return;
                if (!more) { co.m_Done = true; ResumeWaiters(co); return; }
                object y = co.m_Routine.Current;
                co.m_YieldFrame = s_FrameCount;
                co.m_Wait = y;
                if (y is WaitForSeconds w) co.m_ResumeTime = s_Time + w.m_Seconds;
                else if (y is CustomYieldInstruction cy)
                {
                    if (KeepWaiting(co, cy)) return;
                    continue;
                }
                else if (y is IEnumerator nested)
                {
                    Coroutine child = StartCoroutine(co.m_Owner, nested);
                    co.m_Wait = child;
                    if (!child.m_Done) return;
                    continue;
                }
                else if (y is Coroutine c && c.m_Done) continue;
                else if (y is WaitForEndOfFrame) co.m_YieldedAtEndOfFrame = s_InEndOfFrame;
                return;
            }
        }

        static bool KeepWaiting(Coroutine co, CustomYieldInstruction cy)
        {
            try { return cy.keepWaiting; }
            catch (Exception e) { Debug.LogException(e, co.m_Owner); co.m_Done = true; ResumeWaiters(co); return true; }
        }

        static void ResumeWaiters(Coroutine finished)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
                if (!co.m_Done && ReferenceEquals(co.m_Wait, finished)) Advance(co);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy) { co.m_Done = true; continue; }
                object w = co.m_Wait;
                bool nextFrame = s_FrameCount > co.m_YieldFrame;
                bool ready;
                if (w is WaitForEndOfFrame) ready = endOfFrame && (nextFrame || !co.m_YieldedAtEndOfFrame);
                else if (endOfFrame) ready = false;
                else if (w is WaitForSeconds) ready = nextFrame && s_Time + TimeEpsilon >= co.m_ResumeTime;
                else if (w is Coroutine c) ready = c.m_Done;
                else if (w is CustomYieldInstruction cy) ready = nextFrame && !KeepWaiting(co, cy);
                else ready = nextFrame;
                if (ready && !co.m_Done) Advance(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            MethodInfo m = FindMethod(owner.GetType(), methodName, null);
            if (m == null || m.GetParameters().Length != 0)
            {
                Debug.LogError($"Trying to Invoke method: {owner.GetType().Name}.{methodName} couldn't be called.");
                return;
            }
            s_Invokes.Add(new InvokeEntry { Owner = owner, Name = methodName, Method = m, Next = s_Time + Math.Max(0f, time), Rate = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            foreach (InvokeEntry e in s_Invokes)
                if (ReferenceEquals(e.Owner, owner) && (methodName == null || e.Name == methodName)) e.Cancelled = true;
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                for (int n = 0; n < 1000 && !e.Cancelled && !e.Owner.m_Destroyed && s_Time + TimeEpsilon >= e.Next; n++)
                {
                    if (e.Rate > 0f) e.Next += e.Rate; else e.Cancelled = true;
                    Call(e.Owner, e.Method);
                }
                if (e.Owner.m_Destroyed) e.Cancelled = true;
            }
            s_Invokes.RemoveAll(e => e.Cancelled);
        }

        // ---- reflection ----

        static Messages GetMessages(Type t)
        {
            if (s_Messages.TryGetValue(t, out Messages m)) return m;
            m = new Messages
            {
                Awake = FindMessage(t, "Awake"), OnEnable = FindMessage(t, "OnEnable"), OnDisable = FindMessage(t, "OnDisable"),
                OnDestroy = FindMessage(t, "OnDestroy"), Start = FindMessage(t, "Start"), Update = FindMessage(t, "Update"),
                FixedUpdate = FindMessage(t, "FixedUpdate"), LateUpdate = FindMessage(t, "LateUpdate"),
                OnApplicationQuit = FindMessage(t, "OnApplicationQuit"), OnApplicationFocus = FindMessage(t, "OnApplicationFocus", typeof(bool)),
            };
            var order = (DefaultExecutionOrder)Attribute.GetCustomAttribute(t, typeof(DefaultExecutionOrder), true);
            m.Order = order?.order ?? 0;
            s_Messages[t] = m;
            return m;
        }

        static MethodInfo FindMessage(Type t, string name, Type parameter = null)
        {
            for (Type k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(ScriptableObject); k = k.BaseType)
            {
                MethodInfo m = k.GetMethod(name, AnyInstance, null, parameter == null ? Type.EmptyTypes : new[] { parameter }, null);
                if (m != null) return m;
            }
            return null;
        }

        // A method by name, any visibility, walking base classes; with a value, one taking it is preferred.
        internal static MethodInfo FindMethod(Type t, string name, object value)
        {
            MethodInfo noArgs = null;
            for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
                foreach (MethodInfo m in k.GetMethods(AnyInstance))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0) { if (noArgs == null) noArgs = m; }
                    else if (ps.Length == 1 && value != null && ps[0].ParameterType.IsInstanceOfType(value)) return m;
                }
            return noArgs;
        }

        internal static object Call(Object target, MethodInfo m, object[] args = null)
        {
            if (m == null) return null;
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target); }
            catch (Exception e) { Debug.LogException(e, target); }
            return null;
        }

        internal static void CallMessage(Object target, string name) => Call(target, FindMessage(target.GetType(), name));
    }
}
