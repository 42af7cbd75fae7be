// Stand-in for the Unity engine (UnityEngine.Application, RuntimePlatform): paths, platform, Quit stops the EngineLoop, OpenURL is recorded, focus.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsPlayer = 2, LinuxPlayer = 13
    }

    public static class Application
    {
        static string s_PersistentDataPath;

        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string productName => "Calletix";
        public static string dataPath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, productName + "_Data").Replace('\\', '/');
        public static bool runInBackground { get; set; }

        // Env CALLETIX_DATA, else ~/.local/share/Calletix; created on first use.
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("CALLETIX_DATA");
                    s_PersistentDataPath = !string.IsNullOrEmpty(env) ? env
                        : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "Calletix");
                }
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
        }

        // Extra (not Unity): tests point saves at a temporary folder.
        public static void SetPersistentDataPath(string path) => s_PersistentDataPath = path;

        // Extra (not Unity): every URL passed to OpenURL (no browser is opened).
        public static readonly List<string> OpenedUrls = new List<string>();

        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("OpenURL: " + url);
            OpenedUrls.Add(url);
        }

        // Stops the EngineLoop after the current frame and sends OnApplicationQuit to every MonoBehaviour.
        public static void Quit() => EngineLoop.RequestQuit();

        // Extra (not Unity): the window loses (false) or gets back (true) the focus, as switching to another window does;
        // the next frame sends OnApplicationFocus to every active MonoBehaviour.
        public static void SetFocus(bool hasFocus) => EngineLoop.RequestFocus(hasFocus);

        internal static void ResetState()
        {
            OpenedUrls.Clear();
            runInBackground = false;
        }
    }
}
