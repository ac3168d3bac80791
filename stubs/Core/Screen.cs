// Stand-in for the engine's screen: its size in pixels, set by the host.
namespace UnityEngine
{
    public static class Screen
    {
        internal static int screenWidth = 1280;
        internal static int screenHeight = 720;

        public static int width => screenWidth;

        public static int height => screenHeight;

        public static bool fullScreen { get; set; }
    }
}
