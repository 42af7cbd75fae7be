// Stand-in for Easy Save 3 (the ES3 static API): keys in JSON files under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ES3Internal;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// A file is one JSON object: { "key": { "__type": "Namespace.Type, Assembly", "value": ... }, ... }.
/// Relative paths are under Application.persistentDataPath; the default file is "SaveFile.es3".
/// Note (as in Easy Save): Load&lt;string&gt;(key, "x") binds to the (key, filePath) form.
/// </summary>
public static class ES3
{
    public const string DefaultFilePath = "SaveFile.es3";

    public static void Save<T>(string key, T value) => Save(key, value, DefaultFilePath);

    public static void Save<T>(string key, T value, string filePath)
    {
        var root = ReadFile(filePath) ?? new JObject();
        var token = new ES3Writer().Serialize(value, ES3TypeMgr.GetOrCreateES3Type(typeof(T), true));
        root[key] = new JObject { ["__type"] = ES3Reflection.TypeName(typeof(T)), ["value"] = token };
        WriteFile(filePath, root);
    }

    public static T Load<T>(string key) => Load<T>(key, DefaultFilePath);

    public static T Load<T>(string key, string filePath)
    {
        var root = ReadFile(filePath) ?? throw new FileNotFoundException($"File \"{FullPath(filePath)}\" could not be found.");
        if (!root.TryGetValue(key, out var entry)) throw new KeyNotFoundException($"Key \"{key}\" was not found in file \"{filePath}\".");
        return ReadEntry<T>(entry);
    }

    public static T Load<T>(string key, string filePath, T defaultValue)
    {
        var root = ReadFile(filePath);
        return root != null && root.TryGetValue(key, out var entry) ? ReadEntry<T>(entry) : defaultValue;
    }

    /// <summary>Loads the saved properties into an existing object (a scene component, a list...).</summary>
    public static void LoadInto<T>(string key, string filePath, T obj) where T : class
    {
        var root = ReadFile(filePath) ?? throw new FileNotFoundException($"File \"{FullPath(filePath)}\" could not be found.");
        if (!root.TryGetValue(key, out var entry)) throw new KeyNotFoundException($"Key \"{key}\" was not found in file \"{filePath}\".");
        new ES3Reader(entry).ReadInto<T>(entry["value"] ?? entry, obj);
    }

    public static bool KeyExists(string key, string filePath) => ReadFile(filePath)?.ContainsKey(key) ?? false;

    public static bool FileExists(string filePath) => File.Exists(FullPath(filePath));

    public static void DeleteFile(string filePath)
    {
        if (File.Exists(FullPath(filePath))) File.Delete(FullPath(filePath));
    }

    public static void CopyFile(string oldFilePath, string newFilePath)
    {
        var to = FullPath(newFilePath);
        Directory.CreateDirectory(Path.GetDirectoryName(to));
        File.Copy(FullPath(oldFilePath), to, true);
    }

    private static T ReadEntry<T>(JToken entry)
    {
        var declared = typeof(T);
        var token = entry;
        if (entry is JObject jo && jo["__type"] != null && jo.TryGetValue("value", out var inner))
        {
            token = inner;
            var saved = ES3Reflection.ResolveType((string)jo["__type"]);
            if (saved != null && saved != declared && declared.IsAssignableFrom(saved)) declared = saved;
        }
        var reader = new ES3Reader(token);
        return reader.Read<T>(ES3TypeMgr.GetOrCreateES3Type(declared, true));
    }

    internal static string FullPath(string filePath) => Path.IsPathRooted(filePath) ? filePath : Path.Combine(Application.persistentDataPath, filePath);

    private static JObject ReadFile(string filePath)
    {
        var path = FullPath(filePath);
        if (!File.Exists(path)) return null;
        var text = File.ReadAllText(path, Encoding.UTF8);
        if (string.IsNullOrWhiteSpace(text)) return new JObject();
        try { return JObject.Parse(text); }
        catch (JsonException e) { throw new FormatException($"ES3: \"{path}\" is not a valid save file: {e.Message}", e); }
    }

    private static void WriteFile(string filePath, JObject root)
    {
        var path = FullPath(filePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        var tmp = path + ".tmp";
        File.WriteAllText(tmp, root.ToString(Formatting.Indented), new UTF8Encoding(false));
        if (File.Exists(path)) File.Delete(path);
        File.Move(tmp, path);
    }
}
