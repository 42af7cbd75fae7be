// Stand-in for the Unity engine (UnityEngine.GameObject): component list, active state, tag, layer, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal int m_Layer;
        [NonSerialized] internal string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            m_Transform = (Transform)EngineLoop.CreateComponent(this, rect ? typeof(RectTransform) : typeof(Transform));
            m_Components.Add(m_Transform);
            EngineLoop.Register(this);
            if (components != null)
                foreach (Type t in components) AddComponent(t);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;

        /// <summary>
        /// Any int is stored as the layer here, while Unity accepts only 0 to 31 and logs an error
        /// for other values.
        /// </summary>
        public int layer { get => m_Layer; set => m_Layer = value; }
        public string tag { get => m_Tag; set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        public bool CompareTag(string tag) => m_Tag == tag;

        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; !(t is null); t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (activeInHierarchy != was) EngineLoop.HierarchyActiveChanged(this, !was);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType) => EngineLoop.AddComponent(this, componentType);

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components) if (c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_Components) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (T t in EnumerateInChildren<T>(includeInactive)) return t;
            return default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive) => new List<T>(EnumerateInChildren<T>(includeInactive)).ToArray();

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform tr = m_Transform; !(tr is null); tr = tr.m_Parent)
            {
                GameObject go = tr.m_GameObject;
                if (!includeInactive && !go.activeInHierarchy) continue;
                T found = go.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }
        IEnumerable<T> EnumerateInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            var stack = new Stack<Transform>();
            stack.Push(m_Transform);
            while (stack.Count > 0)
            {
                Transform tr = stack.Pop();
                GameObject go = tr.m_GameObject;
                if (!includeInactive && !go.m_ActiveSelf) continue;
                foreach (Component c in go.m_Components.ToArray()) if (c is T t) yield return t;
                for (int i = tr.m_Children.Count - 1; i >= 0; i--) stack.Push(tr.m_Children[i]);
            }
        }

        // ---- statics ----

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string root = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in EngineLoop.AllGameObjects())
                {
                    if (go.m_Transform.m_Parent is null && go.name == root && go.activeInHierarchy)
                    {
                        if (slash < 0) return go;
                        Transform t = go.m_Transform.Find(path.Substring(slash + 1));
                        if (!(t is null) && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                }
                return null;
            }
            foreach (GameObject go in EngineLoop.AllGameObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        // Calls the named method (any visibility) on every MonoBehaviour of this GameObject, enabled or not; inactive objects get nothing.
        public void SendMessage(string methodName, object value = null)
        {
            if (m_Destroyed || !activeInHierarchy) return;
            foreach (Component c in m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.m_Destroyed) continue;
                MethodInfo m = EngineLoop.FindMethod(c.GetType(), methodName, value);
                // A component without the method is skipped silently here, while Unity's default
                // SendMessage logs an error when no component of the object has the method.
                if (m == null) continue;
                EngineLoop.Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }
}
