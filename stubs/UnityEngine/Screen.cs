// Stands in for Unity's UnityEngine.Screen and QualitySettings: plain values (there is no window).
namespace UnityEngine
{
    public sealed class Screen
    {
        static int s_Width = 1920;
        static int s_Height = 1080;
        static bool s_FullScreen = true;

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }

        public static bool fullScreen
        {
            get { return s_FullScreen; }
            set { s_FullScreen = value; }
        }

        /// <summary>
        /// Takes effect at once here; Unity applies a resolution change only when the current frame
        /// ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = width;
            s_Height = height;
            s_FullScreen = fullscreen;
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
