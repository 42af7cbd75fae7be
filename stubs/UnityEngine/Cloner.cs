// Stand-in for the Unity engine (Object.Instantiate): copies a hierarchy's serialized state, remapping references inside the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Assets that are not a GameObject, Component or ScriptableObject are copied with
    /// MemberwiseClone. Every reference-type field in such a copy stays shared with the original,
    /// whereas Unity's Instantiate gives the copy its own data.
    /// </summary>
    internal static class Cloner
    {
        const int MaxDepth = 10;
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();
        static readonly Dictionary<Type, bool> s_Plain = new Dictionary<Type, bool>();

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.m_GameObject;
            if (srcRoot is null) return CloneAsset(original);

            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(srcRoot, map, pairs);
            root.name = srcRoot.name + "(Clone)";
            foreach (var p in pairs) CopyFields(p.Key, p.Value, p.Key.GetType(), typeof(Component), map, 0);

            Transform src = srcRoot.m_Transform, rt = root.m_Transform;
            if (!(parent is null))
            {
                rt.m_Parent = parent;
                parent.m_Children.Add(rt);
            }
            if (position.HasValue)
            {
                rt.position = position.Value;
                rt.rotation = rotation ?? Quaternion.identity;
            }
            else if (parent is null || worldPositionStays)
            {
                rt.position = src.position;
                rt.rotation = src.rotation;
            }
            if (root.activeInHierarchy) EngineLoop.HierarchyActiveChanged(root, true);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            bool rect = src.m_Transform is RectTransform;
            var go = new GameObject(src.name, rect ? new[] { typeof(RectTransform) } : null)
            {
                m_ActiveSelf = src.m_ActiveSelf, m_Layer = src.m_Layer, m_Tag = src.m_Tag,
            };
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            CopyTransform(src.m_Transform, go.m_Transform);
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = EngineLoop.CreateComponent(go, c.GetType());
                go.m_Components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                GameObject cc = CloneTree(child.m_GameObject, map, pairs);
                cc.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(cc.m_Transform);
            }
            return go;
        }

        static void CopyTransform(Transform s, Transform d)
        {
            d.m_LocalPosition = s.m_LocalPosition;
            d.m_LocalRotation = s.m_LocalRotation;
            d.m_LocalScale = s.m_LocalScale;
            if (s is RectTransform sr && d is RectTransform dr)
            {
                dr.m_AnchoredPosition = sr.m_AnchoredPosition;
                dr.m_SizeDelta = sr.m_SizeDelta;
                dr.m_AnchorMin = sr.m_AnchorMin;
                dr.m_AnchorMax = sr.m_AnchorMax;
                dr.m_Pivot = sr.m_Pivot;
            }
        }

        static Object CloneAsset(Object original)
        {
            Type t = original.GetType();
            if (original is ScriptableObject)
            {
                var so = (ScriptableObject)Activator.CreateInstance(t, true);
                CopyFields(original, so, t, typeof(ScriptableObject), new Dictionary<Object, Object>(), 0);
                so.name = original.name + "(Clone)";
                EngineLoop.CallMessage(so, "Awake");
                EngineLoop.CallMessage(so, "OnEnable");
                return so;
            }
            // A member-by-member copy: arrays and other objects held in fields are shared with the
            // original, not duplicated, unlike Unity's copy of an asset.
            MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            var copy = (Object)clone.Invoke(original, null);
            copy.m_InstanceID = Object.NextInstanceID();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        // What Unity's deserialization leaves in a new script or asset: no serialized string, list, array or [Serializable] class is null.
        internal static void FillDefaults(object obj, Type stopAt, int depth = 0)
        {
            if (depth > MaxDepth) return;
            foreach (FieldInfo f in SerializedFields(obj.GetType(), stopAt))
            {
                Type t = f.FieldType;
                if (t.IsValueType || typeof(Object).IsAssignableFrom(t) || f.GetValue(obj) != null) continue;
                object v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : NewInstance(t);
                f.SetValue(obj, v);
                if (IsSerializableComposite(t) && !t.IsGenericType) FillDefaults(v, typeof(object), depth + 1);
            }
        }

        // ---- serialized fields (Unity's rules: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type) ----

        static void CopyFields(object src, object dst, Type type, Type stopAt, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(type, stopAt))
                f.SetValue(dst, CloneValue(f.GetValue(src), f.FieldType, map, depth + 1));
        }

        static List<FieldInfo> SerializedFields(Type type, Type stopAt)
        {
            if (s_Fields.TryGetValue(type, out List<FieldInfo> list)) return list;
            list = new List<FieldInfo>();
            for (Type k = type; k != null && k != stopAt && k != typeof(object); k = k.BaseType)
                foreach (FieldInfo f in k.GetFields(Fields))
                    if (!f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
                        list.Add(f);
            s_Fields[type] = list;
            return list;
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0]);
            return IsSerializableComposite(t);
        }

        static bool IsElement(Type t) => !(t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(t);

        static bool IsSerializableComposite(Type t) =>
            t.IsSerializable && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t)
            && !(t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System.") || t.Namespace.StartsWith("Newtonsoft")));

        static object CloneValue(object v, Type declared, Dictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(declared))
            {
                var o = v as Object;
                if (o is null) return null;
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (declared.IsPrimitive || declared.IsEnum) return v;
            if (declared == typeof(string)) return v ?? "";
            if (declared.IsValueType && IsPlain(declared)) return v;
            if (depth > MaxDepth) return declared.IsValueType ? Activator.CreateInstance(declared) : null;
            if (declared.IsArray)
            {
                Type et = declared.GetElementType();
                var sa = v as Array;
                Array da = Array.CreateInstance(et, sa?.Length ?? 0);
                for (int i = 0; i < da.Length; i++) da.SetValue(CloneValue(sa.GetValue(i), et, map, depth + 1), i);
                return da;
            }
            if (declared.IsGenericType && declared.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = declared.GetGenericArguments()[0];
                var dl = (IList)Activator.CreateInstance(declared);
                if (v is IList sl) foreach (object e in sl) dl.Add(CloneValue(e, et, map, depth + 1));
                return dl;
            }
            // [Serializable] struct or class, copied by its declared type as Unity does.
            object copy = NewInstance(declared);
            if (v != null && copy != null) CopyFields(v, copy, declared, typeof(object), map, depth);
            return copy;
        }

        // A struct holding only primitives (Vector3, Color, ...) is copied as it is.
        static bool IsPlain(Type t)
        {
            if (s_Plain.TryGetValue(t, out bool plain)) return plain;
            plain = true;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!(f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType.IsValueType && f.FieldType != t && IsPlain(f.FieldType))) plain = false;
            return s_Plain[t] = plain;
        }

        static object NewInstance(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return FormatterServices.GetUninitializedObject(t); }
        }
    }
}
