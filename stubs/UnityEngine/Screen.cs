// Stand-in for the Unity engine (UnityEngine.Screen, Resolution): a simulated 1920x1080 display and window; like the
// player, the window's last size and fullscreen flag are kept between runs (in the player's preferences) and come back at start.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public static class Screen
    {
        static readonly Resolution s_Desktop = new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        static int s_Width, s_Height;
        static bool s_FullScreen, s_Loaded;

        static Screen() => ResetState();

        public static int width { get { Load(); return s_Width; } }
        public static int height { get { Load(); return s_Height; } }
        public static bool fullScreen { get { Load(); return s_FullScreen; } set { Load(); s_FullScreen = value; Save(); } }
        // The desktop's resolution, as in Unity.
        public static Resolution currentResolution => s_Desktop;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            if (width <= 0 || height <= 0) return;
            s_Width = width;
            s_Height = height;
            s_FullScreen = fullscreen;
            Save();
        }

        // Read once after a reset, as the player reads them at start.
        static void Load()
        {
            if (s_Loaded) return;
            s_Loaded = true;
            s_Width = PlayerPrefsFile.Get("Screenmanager Resolution Width", s_Width);
            s_Height = PlayerPrefsFile.Get("Screenmanager Resolution Height", s_Height);
            s_FullScreen = PlayerPrefsFile.Get("Screenmanager Is Fullscreen mode", s_FullScreen);
        }

        static void Save()
        {
            PlayerPrefsFile.Set("Screenmanager Resolution Width", s_Width);
            PlayerPrefsFile.Set("Screenmanager Resolution Height", s_Height);
            PlayerPrefsFile.Set("Screenmanager Is Fullscreen mode", s_FullScreen);
        }

        internal static void ResetState()
        {
            s_Width = s_Desktop.width;
            s_Height = s_Desktop.height;
            s_FullScreen = true;
            s_Loaded = false;
        }
    }
}
