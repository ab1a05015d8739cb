// Stands in for Unity's UnityEngine.Screen and QualitySettings: plain values (there is no window).
namespace UnityEngine
{
    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        FullScreenWindow = 1,
        MaximizedWindow = 2,
        Windowed = 3
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString() { return string.Format("{0} x {1} @ {2}Hz", width, height, refreshRate); }
    }

    public sealed class Screen
    {
        static int s_Width = 1920;
        static int s_Height = 1080;
        static bool s_FullScreen = true;
        static FullScreenMode s_FullScreenMode = FullScreenMode.FullScreenWindow;

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static float dpi { get { return 96f; } }

        public static bool fullScreen
        {
            get { return s_FullScreen; }
            set { s_FullScreen = value; }
        }

        public static FullScreenMode fullScreenMode
        {
            get { return s_FullScreenMode; }
            set { s_FullScreenMode = value; s_FullScreen = value != FullScreenMode.Windowed; }
        }

        public static Resolution currentResolution
        {
            get { return new Resolution { width = s_Width, height = s_Height, refreshRate = 60 }; }
        }

        public static Resolution[] resolutions { get { return new Resolution[] { currentResolution }; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = width;
            s_Height = height;
            s_FullScreen = fullscreen;
            s_FullScreenMode = fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            SetResolution(width, height, fullscreenMode != FullScreenMode.Windowed);
            s_FullScreenMode = fullscreenMode;
        }
    }

    public sealed class QualitySettings
    {
        static int s_VSyncCount = 1;

        public static int vSyncCount
        {
            get { return s_VSyncCount; }
            set { s_VSyncCount = value; }
        }
    }
}
