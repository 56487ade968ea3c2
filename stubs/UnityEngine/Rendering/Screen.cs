// Stand-in for UnityEngine (the Unity engine, not available here): Screen, whose size the host or a test sets through SetResolution, and ScreenCapture.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }

        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public sealed class Screen
    {
        private static int s_Width = 1280;
        private static int s_Height = 720;

        public static int width
        {
            get { return s_Width; }
        }

        public static int height
        {
            get { return s_Height; }
        }

        public static float dpi
        {
            // This stub fixes dpi at 96, whereas Unity reports the device's dpi, or 0 when it is
            // unknown.
            get { return 96f; }
        }

        public static bool fullScreen { get; set; }

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = s_Width, height = s_Height, refreshRate = 60 }; }
        }

        internal static void Reset()
        {
            SetResolution(1280, 720, false);
            orientation = ScreenOrientation.LandscapeLeft;
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The new size takes effect at once here, whereas Unity applies it when the current
            // frame ends.
            s_Width = width;
            s_Height = height;
            fullScreen = fullscreen;
        }
    }

    public static class ScreenCapture
    {
        // Nothing is drawn, so the capture is a screen-sized opaque black texture.
        public static Texture2D CaptureScreenshotAsTexture()
        {
            Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            System.Array.Fill(texture.m_Pixels, new Color32(0, 0, 0, 255));
            return texture;
        }
    }
}
