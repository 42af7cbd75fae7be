// Stand-in for Easy Save 3 (ES3Internal.ES3TypeMgr): finds the ES3Type for a C# type, building the game's user types and reflection defaults.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace ES3Internal
{
    public static class ES3TypeMgr
    {
        private static readonly Dictionary<Type, ES3Type> types = new Dictionary<Type, ES3Type>();
        private static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();
        private static bool scanning;

        /// <summary>Called by every ES3Type constructor; the latest registration for a type wins (user types are built after built-ins).</summary>
        internal static void Add(Type type, ES3Type es3Type)
        {
            if (type != null) types[type] = es3Type;
        }

        public static ES3Type GetOrCreateES3Type(Type type, bool throwException = true)
        {
            EnsureScanned(type);
            if (types.TryGetValue(type, out var found)) return found;
            var created = Create(type);
            if (created == null && throwException) throw new NotSupportedException($"ES3: type {type} cannot be saved.");
            return created;
        }

        private static ES3Type Create(Type type)
        {
            var under = Nullable.GetUnderlyingType(type);
            if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(TimeSpan)
                || type == typeof(Guid) || (under != null && (under.IsPrimitive || under.IsEnum || under == typeof(decimal))))
                return new ES3PrimitiveType(type);
            if (type.IsEnum) return new ES3Type_enum(type);
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsPointer || type == typeof(IntPtr) || type.ContainsGenericParameters) return null;
            if (type.IsArray) return new ES3ArrayType(type, null);
            if (typeof(UnityEngine.Object).IsAssignableFrom(type))
                return typeof(MonoBehaviour).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type)
                    ? (ES3Type)new ES3ReflectedComponentType(type)
                    : new ES3UnityObjectRefType(type);
            if (type == typeof(object) || type.IsInterface || type.IsAbstract) return new ES3PolymorphicType(type);
            var elem = ES3Reflection.CollectionElementType(type);
            if (elem != null && type.GetMethod("Add", new[] { elem }) != null && type.GetConstructor(Type.EmptyTypes) != null) return new ES3ListType(type);
            return new ES3ReflectedType(type);
        }

        /// <summary>Scans the stand-in's own assembly (built-in types), every loaded assembly, and later the assembly of any
        /// new type asked for, for ES3Type classes with a static Instance still null; builds them, element types before array types.</summary>
        private static void EnsureScanned(Type type)
        {
            if (scanning) return;
            if (scanned.Count == 0)
            {
                Scan(typeof(ES3Type).Assembly);
                foreach (var a in AppDomain.CurrentDomain.GetAssemblies()) Scan(a);
            }
            Scan(type.Assembly);
            if (type.IsGenericType) foreach (var arg in type.GetGenericArguments()) EnsureScanned(arg);
            if (type.IsArray) EnsureScanned(type.GetElementType());
        }

        private static void Scan(Assembly assembly)
        {
            if (!scanned.Add(assembly) || assembly.IsDynamic) return;
            var name = assembly.GetName().Name;
            if (name == "mscorlib" || name == "netstandard" || name.StartsWith("System") || name.StartsWith("Microsoft") || name.StartsWith("Newtonsoft")
                || name.StartsWith("xunit") || name.StartsWith("Mono.")) return;
            Type[] all;
            try { all = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
            var candidates = all.Where(t => typeof(ES3Type).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters
                                            && t.GetConstructor(Type.EmptyTypes) != null).ToList();
            scanning = true;
            try
            {
                foreach (var t in candidates.Where(t => !typeof(ES3ArrayType).IsAssignableFrom(t)).Concat(candidates.Where(t => typeof(ES3ArrayType).IsAssignableFrom(t))))
                {
                    var instance = t.GetField("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
                    if (instance == null || !typeof(ES3Type).IsAssignableFrom(instance.FieldType) || instance.GetValue(null) != null) continue;
                    try { Activator.CreateInstance(t); }
                    catch (Exception e) { Debug.LogWarning($"ES3: could not create {t.Name}: {e.InnerException?.Message ?? e.Message}"); }
                }
            }
            finally { scanning = false; }
        }
    }
}
