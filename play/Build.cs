// Small helpers the start uses to build scene objects in code, as the scene and its prefabs would hold them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Play
{
    public static class Build
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static GameObject Object(string name, Transform parent = null, Vector3? position = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            if (position.HasValue) go.transform.position = position.Value;
            return go;
        }

        /// <summary>A new object under parent carrying component T.</summary>
        public static T Add<T>(string name, Transform parent = null, Vector3? position = null) where T : Component =>
            On<T>(Object(name, parent, position));

        /// <summary>The object's component T, added if it has none.</summary>
        public static T On<T>(GameObject go) where T : Component => go.GetComponent<T>() ?? go.AddComponent<T>();

        public static T On<T>(Component c) where T : Component => On<T>(c.gameObject);

        public static Component On(GameObject go, Type type) => go.GetComponent(type) ?? go.AddComponent(type);

        /// <summary>A named ScriptableObject asset.</summary>
        public static T Asset<T>(string name) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            return asset;
        }

        /// <summary>Sets fields (name, value pairs; private ones too, searched up the class chain), as the inspector would.</summary>
        public static T Set<T>(T target, params object[] fieldValues)
        {
            for (int i = 0; i < fieldValues.Length; i += 2) Field(target, (string)fieldValues[i]).SetValue(target, fieldValues[i + 1]);
            return target;
        }

        public static object Get(object target, string field) => Field(target, field).GetValue(target);

        public static T Get<T>(object target, string field) => (T)Get(target, field);

        static FieldInfo Field(object target, string field)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, Fields);
                if (info != null) return info;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>The serialized fields (public or [SerializeField], not [NonSerialized] or readonly) the game's classes in type's chain declare.</summary>
        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (; type != null && IsGameType(type); type = type.BaseType)
                foreach (var f in type.GetFields(Fields))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        public static bool IsGameType(Type t) => t.Assembly == typeof(LineMover).Assembly;

        static readonly Dictionary<Component, HashSet<string>> leftEmpty = new Dictionary<Component, HashSet<string>>();

        /// <summary>Marks serialized references the scene leaves None on purpose, so FillEmptyReferences keeps them empty.</summary>
        public static void LeaveEmpty(Component component, params string[] fields)
        {
            if (!leftEmpty.TryGetValue(component, out var set)) leftEmpty[component] = set = new HashSet<string>();
            set.UnionWith(fields);
        }

        /// <summary>
        /// Fills the serialized references the scene left empty under root: an existing scene component of a game type
        /// where there is one, else a new child object named after the field carrying the field's component.
        /// Serialized lists, arrays, strings and plain serializable classes left null become empty, as Unity's loader makes them.
        /// Prefabs (objects under an inactive root) are never taken as scene references. Prefab contents and values are set by hand.
        /// </summary>
        public static void FillEmptyReferences(GameObject root, int depth = 4)
        {
            if (depth == 0) return;
            foreach (var component in root.GetComponentsInChildren<MonoBehaviour>(true).ToList())
            {
                if (component == null || !IsGameType(component.GetType())) continue;
                FillEmptyCollections(component);
                leftEmpty.TryGetValue(component, out var keep);
                foreach (var field in SerializedFields(component.GetType()))
                {
                    if (!typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) || field.FieldType.IsAbstract) continue;
                    if (keep != null && keep.Contains(field.Name)) continue;
                    if (field.GetValue(component) is UnityEngine.Object current && current != null) continue;
                    var made = Make(field.FieldType, field.Name, component.transform, depth);
                    if (made != null) field.SetValue(component, made);
                }
            }
        }

        /// <summary>Serialized lists, arrays, strings and [Serializable] plain classes left null on the game's components under root become empty.</summary>
        public static void FillEmptyCollections(GameObject root)
        {
            foreach (var component in root.GetComponentsInChildren<MonoBehaviour>(true))
                if (component != null && IsGameType(component.GetType())) FillEmptyCollections(component);
        }

        static void FillEmptyCollections(object target)
        {
            foreach (var field in SerializedFields(target.GetType()))
            {
                var t = field.FieldType;
                if (field.GetValue(target) != null || typeof(UnityEngine.Object).IsAssignableFrom(t)) continue;
                if (t == typeof(string)) field.SetValue(target, "");
                else if (t.IsArray) field.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) field.SetValue(target, Activator.CreateInstance(t));
                else if (t.IsClass && t.IsSerializable && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                    field.SetValue(target, Activator.CreateInstance(t));
            }
        }

        static bool IsPrefab(Component c)
        {
            var root = c.transform;
            while (root.parent != null) root = root.parent;
            return !root.gameObject.activeSelf;
        }

        static UnityEngine.Object Make(Type type, string name, Transform parent, int depth)
        {
            if (type == typeof(GameObject)) return Object(name, parent);
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (IsGameType(type))
                {
                    var existing = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(true).FirstOrDefault(c => type.IsInstanceOfType(c) && !IsPrefab(c));
                    if (existing != null) return existing;
                }
                var go = Object(name, parent);
                var component = type == typeof(Transform) ? go.transform : On(go, type);
                if (IsGameType(type)) FillEmptyReferences(go, depth - 1);
                return component;
            }
            if (type.GetConstructor(Type.EmptyTypes) != null)
            {
                var asset = (UnityEngine.Object)Activator.CreateInstance(type);
                asset.name = name;
                return asset;
            }
            return null;
        }
    }
}
