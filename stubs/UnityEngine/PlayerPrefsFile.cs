// Stand-in for the Unity player's preferences store (where PlayerPrefs keeps its keys between runs): PlayerPrefs.json
// beside the saves. The Screen and I2 stand-ins keep there what the player and I2 remember. Extra, not Unity API: the
// game calls no PlayerPrefs, so there is no PlayerPrefs class.
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class PlayerPrefsFile
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static JObject Read() => File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();

        internal static T Get<T>(string key, T defaultValue)
        {
            JToken value = Read()[key];
            return value == null ? defaultValue : value.ToObject<T>();
        }

        internal static void Set(string key, object value)
        {
            JObject prefs = Read();
            prefs[key] = JToken.FromObject(value);
            File.WriteAllText(FilePath, prefs.ToString());
        }
    }
}
