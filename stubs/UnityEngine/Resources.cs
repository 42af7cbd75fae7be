// Stand-in for the Unity engine (UnityEngine.Resources): registered assets, else text and .png files under src/Resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Only .json and .csv files load as text here, while Unity also loads .txt, .xml, .bytes
        /// and other text asset files.
        /// </summary>
        static readonly string[] s_TextExtensions = { ".json", ".csv" };
        static string s_Root;

        // Extra (not Unity): the folder files are loaded from: env CALLETIX_RESOURCES, else the nearest src/Resources above the program or the current directory.
        public static string RootPath
        {
            get
            {
                if (s_Root != null) return s_Root;
                string env = Environment.GetEnvironmentVariable("CALLETIX_RESOURCES");
                if (!string.IsNullOrEmpty(env)) return s_Root = env;
                foreach (string start in new[] { AppDomain.CurrentDomain.BaseDirectory, Directory.GetCurrentDirectory() })
                    for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    {
                        string candidate = Path.Combine(d.FullName, "src", "Resources");
                        if (Directory.Exists(candidate)) return s_Root = candidate;
                    }
                return s_Root = Path.Combine(Directory.GetCurrentDirectory(), "src", "Resources");
            }
        }

        // Extra (not Unity): makes an asset loadable by path (the start registers the prefabs it builds).
        public static void Register(string path, Object asset) => s_Registered[Normalize(path)] = asset;

        public static T Load<T>(string path) where T : Object
        {
            if (path == null) return null;
            path = Normalize(path);
            if (s_Registered.TryGetValue(path, out Object reg) && reg != null)
            {
                if (reg is T t) return t;
                if (reg is GameObject go && typeof(Component).IsAssignableFrom(typeof(T))) return go.GetComponent<T>();
            }
            if (s_Loaded.TryGetValue(path, out Object loaded) && loaded is T l && loaded != null) return l;
            Object asset = null;
            if (typeof(T).IsAssignableFrom(typeof(TextAsset))) asset = LoadText(path);
            if (asset == null && typeof(T).IsAssignableFrom(typeof(Sprite))) asset = LoadSprite(path);
            if (asset == null) return null;
            s_Loaded[path] = asset;
            return asset as T;
        }

        static string Normalize(string path) => path.Replace('\\', '/').Trim().Trim('/');

        static TextAsset LoadText(string path)
        {
            foreach (string ext in s_TextExtensions)
            {
                string file = Path.Combine(RootPath, path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        static Sprite LoadSprite(string path)
        {
            string file = Path.Combine(RootPath, path + ".png");
            if (!File.Exists(file)) return null;
            // Only the width and height are read from the file, and the texture gets no pixels
            // from it, while Unity loads the image itself; a file without a PNG header gives a 100
            // by 100 sprite.
            int w = 100, h = 100;
            using (FileStream fs = File.OpenRead(file))
            {
                var head = new byte[24];
                // PNG: 8-byte signature, then the IHDR chunk with big-endian width and height.
                if (fs.Read(head, 0, 24) == 24 && head[1] == 'P' && head[2] == 'N' && head[3] == 'G')
                {
                    w = (head[16] << 24) | (head[17] << 16) | (head[18] << 8) | head[19];
                    h = (head[20] << 24) | (head[21] << 16) | (head[22] << 8) | head[23];
                }
            }
            string name = Path.GetFileName(path);
            var tex = new Texture2D(w, h) { name = name };
            Sprite s = Sprite.Create(tex, new Rect(0f, 0f, w, h), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }

        internal static void ResetState()
        {
            s_Registered.Clear();
            s_Loaded.Clear();
        }
    }
}
