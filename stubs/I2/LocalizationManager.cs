// Stand-in for I2 Localization (I2.Loc): terms read from Resources/I2Languages.json, translated into the current language;
// like I2, the chosen language is remembered between runs (in the player's preferences) and set again at start.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static List<string> languages;
        static Dictionary<string, string[]> terms;
        static string current;

        static LocalizationManager()
        {
            EngineLoop.OnReset -= Unload; EngineLoop.OnReset += Unload;
        }

        static void Unload() { languages = null; terms = null; current = null; }

        static void Load()
        {
            if (languages != null) return;
            EngineLoop.OnReset -= Unload; EngineLoop.OnReset += Unload;
            languages = new List<string>();
            terms = new Dictionary<string, string[]>();
            var asset = Resources.Load<TextAsset>("I2Languages");
            if (asset == null) { Debug.LogError("I2 Localization: Resources/I2Languages not found"); return; }
            var root = JObject.Parse(asset.text);
            foreach (var l in (JArray)root["Languages"]) languages.Add((string)l);
            foreach (var p in (JObject)root["Terms"])
                terms[p.Key] = ((JArray)p.Value).Select(v => (string)v);
            string saved = PlayerPrefsFile.Get<string>("I2 Language", null);
            current = languages.Contains(saved) ? saved : languages.Count > 0 ? languages[0] : null;
        }

        static string[] Select(this JArray a, System.Func<JToken, string> f)
        {
            var r = new string[a.Count];
            for (int i = 0; i < r.Length; i++) r[i] = f(a[i]);
            return r;
        }

        /// <summary>Name of the language terms are translated into, e.g. "English" or "Chinese".</summary>
        public static string CurrentLanguage
        {
            get { Load(); return current; }
            set
            {
                Load();
                if (languages.Contains(value))
                {
                    current = value;
                    PlayerPrefsFile.Set("I2 Language", value);
                }
            }
        }

        /// <summary>The term in the current language (the first language's text when that one is empty); null for an unknown term.</summary>
        public static string GetTranslation(string Term)
        {
            Load();
            if (Term == null || !terms.TryGetValue(Term, out var values)) return null;
            int i = languages.IndexOf(current);
            string s = i >= 0 && i < values.Length ? values[i] : null;
            if (string.IsNullOrEmpty(s) && values.Length > 0) s = values[0];
            return string.IsNullOrEmpty(s) ? null : s;
        }
    }
}
