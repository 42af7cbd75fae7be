// Stand-in for Easy Save 3 (ES3Reader): reads the named properties of a saved JSON object, in file order.
using System;
using System.Collections.Generic;
using System.Linq;
using ES3Internal;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class ES3Reader
{
    internal JToken current;   // the object whose Properties are being walked
    internal JToken value;     // the token the next Read<T> reads
    internal Type target;      // the type asked for by that read
    private readonly Dictionary<string, List<Transform>> sceneIndex = new Dictionary<string, List<Transform>>();

    internal ES3Reader(JToken root)
    {
        current = value = root;
    }

    /// <summary>Property names of the current object in file order; each step makes that property's value the one Read reads.</summary>
    public IEnumerable<string> Properties
    {
        get
        {
            if (!(current is JObject jo)) yield break;
            foreach (var p in jo.Properties().ToList())
            {
                if (IsMeta(p.Name)) continue;
                value = p.Value;
                yield return p.Name;
            }
        }
    }

    public T Read<T>() => Read<T>(null);

    public T Read<T>(ES3Type type)
    {
        return Cast<T>(ReadValue<T>(value, type ?? ES3TypeMgr.GetOrCreateES3Type(typeof(T), true), typeof(T)));
    }

    /// <summary>Skips the current property (an unknown name): nothing to consume, the next step moves on.</summary>
    public void Skip() { }

    public object SetPrivateField(string name, object value, object objectContainingField)
    {
        var f = ES3Reflection.FindField(objectContainingField.GetType(), name);
        f.SetValue(objectContainingField, value);
        return objectContainingField;
    }

    internal bool HasProperties => current is JObject jo && jo.Properties().Any(p => !IsMeta(p.Name));

    private static bool IsMeta(string name) => name.StartsWith("_ES3", StringComparison.Ordinal) || name == "__type";

    internal static T Cast<T>(object o)
    {
        if (o == null) return default;
        if (o is T t) return t;
        var to = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        if (to.IsEnum) return (T)Enum.ToObject(to, o);
        return (T)Convert.ChangeType(o, to);
    }

    /// <summary>Reads tok with the given serializer (or the runtime type a "__type" wrapper names).</summary>
    internal object ReadValue<T>(JToken tok, ES3Type type, Type wanted)
    {
        if (tok == null || tok.Type == JTokenType.Null) return null;
        if (tok is JObject wrap && wrap["__type"] != null && wrap.TryGetValue("value", out var inner))
        {
            var runtime = ES3Reflection.ResolveType((string)wrap["__type"]);
            if (runtime != null)
            {
                type = ES3TypeMgr.GetOrCreateES3Type(runtime, true);
                wanted = runtime;
            }
            tok = inner;
            if (tok.Type == JTokenType.Null) return null;
        }
        if (type == null) type = ES3TypeMgr.GetOrCreateES3Type(wanted, true);
        var (c, v, t) = (current, value, target);
        current = value = tok;
        target = wanted;
        try { return type.Read<T>(this); }
        finally { (current, value, target) = (c, v, t); }
    }

    internal object ReadField(Type fieldType)
    {
        var type = typeof(UnityEngine.Object).IsAssignableFrom(fieldType) && !(ES3TypeMgr.GetOrCreateES3Type(fieldType, true) is ES3UnityObjectRefType)
            ? new ES3UnityObjectRefTypeFor(fieldType) : ES3TypeMgr.GetOrCreateES3Type(fieldType, true);
        return ReadValue<object>(value, type, fieldType);
    }

    /// <summary>Reads into an existing object (ES3.LoadInto).</summary>
    internal void ReadInto<T>(JToken tok, object obj)
    {
        if (tok is JObject wrap && wrap["__type"] != null && wrap.TryGetValue("value", out var inner)) tok = inner;
        var type = ES3TypeMgr.GetOrCreateES3Type(obj.GetType(), true);
        var (c, v, t) = (current, value, target);
        current = value = tok;
        target = obj.GetType();
        try { type.ReadInto<T>(this, obj); }
        finally { (current, value, target) = (c, v, t); }
    }

    /// <summary>The live object a reference token names (by id, else by scene path). With createIfMissing, a component
    /// that cannot be found gets a new GameObject carrying it, registered under the saved id.</summary>
    internal UnityEngine.Object ResolveRef(Type want, bool createIfMissing)
    {
        if (!(value is JObject jo)) return null;
        var id = (string)jo["_ES3Ref"];
        var obj = ES3ReferenceMgr.Get(id);
        if (obj == null)
        {
            obj = ES3ReferenceMgr.FindByPath(jo, want, sceneIndex);
            if (obj == null && createIfMissing && typeof(Component).IsAssignableFrom(want) && !want.IsAbstract)
                obj = new GameObject((string)jo["_ES3Name"] ?? want.Name).AddComponent(want);
            if (obj != null) ES3ReferenceMgr.Register(obj, id);
        }
        if (obj == null || want == null || want.IsInstanceOfType(obj)) return obj;
        if (obj is GameObject go && typeof(Component).IsAssignableFrom(want)) return go.GetComponent(want);
        if (obj is Component comp && want == typeof(GameObject)) return comp.gameObject;
        return null;
    }

    internal void RegisterRef(UnityEngine.Object obj)
    {
        if (obj != null && value is JObject jo && jo["_ES3Ref"] != null) ES3ReferenceMgr.Register(obj, (string)jo["_ES3Ref"]);
    }

    /// <summary>Reads a UnityEngine.Object field of a reflected object by reference only.</summary>
    private sealed class ES3UnityObjectRefTypeFor : ES3Type
    {
        public ES3UnityObjectRefTypeFor(Type t) : base(null) { type = t; }
        internal override bool IsValueLike => true;
        public override JToken Write(object obj, ES3Writer writer) => ES3ReferenceMgr.RefToken(obj as UnityEngine.Object);
        public override object Read<T>(ES3Reader reader) => reader.ResolveRef(TargetOf(reader), false);
    }
}
