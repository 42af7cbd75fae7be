// Stand-in for the Unity engine (UnityEngine.Screen, Resolution): a simulated 1920x1080 display and window.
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
        static bool s_FullScreen;

        static Screen() => ResetState();

        public static int width => s_Width;
        public static int height => s_Height;
        public static bool fullScreen { get => s_FullScreen; set => s_FullScreen = value; }
        // The desktop's resolution, as in Unity.
        public static Resolution currentResolution => s_Desktop;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            if (width <= 0 || height <= 0) return;
            s_Width = width;
            s_Height = height;
            s_FullScreen = fullscreen;
        }

        internal static void ResetState()
        {
            s_Width = s_Desktop.width;
            s_Height = s_Desktop.height;
            s_FullScreen = true;
        }
    }
}
