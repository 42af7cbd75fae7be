// Stand-in for Easy Save 3 (ES3Writer): writes named properties of the object being saved into a JSON object.
using System;
using ES3Internal;
using Newtonsoft.Json.Linq;

public class ES3Writer
{
    private JObject current;
    private int depth;

    internal ES3Writer() { }

    public void WriteProperty(string name, object value, ES3Type type)
    {
        Current[name] = Serialize(value, type);
    }

    public void WritePropertyByRef(string name, UnityEngine.Object value)
    {
        Current[name] = ES3ReferenceMgr.RefToken(value);
    }

    public void WritePrivateField(string name, object objectContainingField)
    {
        var f = ES3Reflection.FindField(objectContainingField.GetType(), name);
        WriteProperty(name, f.GetValue(objectContainingField), ES3TypeMgr.GetOrCreateES3Type(f.FieldType, true));
    }

    public void WritePrivateFieldByRef(string name, object objectContainingField)
    {
        var f = ES3Reflection.FindField(objectContainingField.GetType(), name);
        WritePropertyByRef(name, f.GetValue(objectContainingField) as UnityEngine.Object);
    }

    private JObject Current => current ?? throw new InvalidOperationException("ES3Writer: no object is being written.");

    /// <summary>The JSON for a value; a value whose runtime type differs from the serializer's is wrapped as {"__type", "value"}.</summary>
    internal JToken Serialize(object value, ES3Type type)
    {
        if (value == null || (value is UnityEngine.Object uo && uo == null)) return JValue.CreateNull();
        var runtime = value.GetType();
        if (type == null) type = ES3TypeMgr.GetOrCreateES3Type(runtime, true);
        if (runtime != type.type && !type.IsValueLike)
            return new JObject { ["__type"] = ES3Reflection.TypeName(runtime), ["value"] = ES3TypeMgr.GetOrCreateES3Type(runtime, true).Write(value, this) };
        return type.Write(value, this);
    }

    /// <summary>Runs body with properties going into jo (nested objects), and returns jo.</summary>
    internal JToken Into(JToken jo, Action body)
    {
        if (!(jo is JObject target)) return jo;
        if (++depth > 64) { depth = 0; throw new InvalidOperationException("ES3: the object graph is too deep (a reference cycle?)."); }
        var previous = current;
        current = target;
        try { body(); }
        finally { current = previous; depth--; }
        return target;
    }
}
