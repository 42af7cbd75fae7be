// Stand-in for Easy Save 3 (the reference manager): a run-wide map id <-> UnityEngine.Object, ids assigned on first save.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// A reference is written as {"_ES3Ref": id, "_ES3Type": runtime type, "_ES3Name": name, and for scene objects
/// "_ES3Path": names from the root, "_ES3Sib": sibling indices, "_ES3Index": index among same-type components}.
/// Reading looks the id up; when it is unknown (a new run), the scene object with the same path and type is taken
/// if that is unambiguous, else null. Cleared on EngineLoop.OnReset.
/// </summary>
public static class ES3ReferenceMgr
{
    private sealed class ByReference : IEqualityComparer<UnityEngine.Object>
    {
        public bool Equals(UnityEngine.Object a, UnityEngine.Object b) => ReferenceEquals(a, b);
        public int GetHashCode(UnityEngine.Object o) => RuntimeHelpers.GetHashCode(o);
    }

    private static readonly Dictionary<string, UnityEngine.Object> byId = new Dictionary<string, UnityEngine.Object>();
    private static readonly Dictionary<UnityEngine.Object, string> ids = new Dictionary<UnityEngine.Object, string>(new ByReference());

    static ES3ReferenceMgr()
    {
        EngineLoop.OnReset += Clear;
    }

    public static string GetOrAddId(UnityEngine.Object obj)
    {
        if (ids.TryGetValue(obj, out var id)) return id;
        id = Guid.NewGuid().ToString("N");
        Register(obj, id);
        return id;
    }

    /// <summary>The live object with this id, or null (unknown id, or the object was destroyed).</summary>
    public static UnityEngine.Object Get(string id)
    {
        return id != null && byId.TryGetValue(id, out var obj) && obj != null ? obj : null;
    }

    public static void Register(UnityEngine.Object obj, string id)
    {
        if (ReferenceEquals(obj, null) || id == null) return;
        if (ids.TryGetValue(obj, out var old)) byId.Remove(old);
        if (byId.TryGetValue(id, out var other) && !ReferenceEquals(other, null)) ids.Remove(other);
        byId[id] = obj;
        ids[obj] = id;
    }

    public static void Clear()
    {
        byId.Clear();
        ids.Clear();
    }

    internal static JToken RefToken(UnityEngine.Object obj)
    {
        if (obj == null) return JValue.CreateNull();
        var jo = new JObject { ["_ES3Ref"] = GetOrAddId(obj), ["_ES3Type"] = obj.GetType().FullName, ["_ES3Name"] = obj.name };
        var t = obj is Component c ? c.transform : (obj as GameObject)?.transform;
        if (t != null)
        {
            jo["_ES3Path"] = NamePath(t);
            jo["_ES3Sib"] = SiblingPath(t);
            if (obj is Component comp) jo["_ES3Index"] = Array.IndexOf(comp.gameObject.GetComponents<Component>().Where(x => x.GetType() == comp.GetType()).ToArray(), comp);
        }
        return jo;
    }

    internal static string NamePath(Transform t) => t.parent == null ? t.name : NamePath(t.parent) + "/" + t.name;
    internal static string SiblingPath(Transform t) => t.parent == null ? "r" : SiblingPath(t.parent) + "/" + t.GetSiblingIndex();

    /// <summary>Finds the object a reference token names by its scene path (or, for assets, by name among objects known this run).</summary>
    internal static UnityEngine.Object FindByPath(JObject jo, Type want, Dictionary<string, List<Transform>> sceneIndex)
    {
        var typeName = (string)jo["_ES3Type"];
        var path = (string)jo["_ES3Path"];
        if (path == null)
        {
            var name = (string)jo["_ES3Name"];
            var same = byId.Values.Where(o => o != null && o.GetType().FullName == typeName && o.name == name).Distinct().ToList();
            return same.Count == 1 ? same[0] : null;
        }
        if (sceneIndex.Count == 0)
            foreach (var tr in UnityEngine.Object.FindObjectsOfType<Transform>(true))
            {
                var key = NamePath(tr);
                if (!sceneIndex.TryGetValue(key, out var list)) sceneIndex[key] = list = new List<Transform>();
                list.Add(tr);
            }
        if (!sceneIndex.TryGetValue(path, out var candidates)) return null;
        if (candidates.Count > 1)
        {
            var sib = (string)jo["_ES3Sib"];
            candidates = candidates.Where(x => x != null && SiblingPath(x) == sib).ToList();
            if (candidates.Count != 1) return null;
        }
        var go = candidates[0] != null ? candidates[0].gameObject : null;
        if (go == null) return null;
        if (typeName == typeof(GameObject).FullName) return go;
        var comps = go.GetComponents<Component>().Where(x => x.GetType().FullName == typeName).ToArray();
        var index = (int?)jo["_ES3Index"] ?? 0;
        return index >= 0 && index < comps.Length ? comps[index] : null;
    }
}
