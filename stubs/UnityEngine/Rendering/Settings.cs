// Stand-in for UnityEngine (the Unity engine, not available here): QualitySettings, RenderSettings and SystemInfo, values a PC would report.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public sealed class QualitySettings
    {
        public static int antiAliasing { get; set; }

        public static float lodBias { get; set; } = 1f;

        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;

        public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.Medium;
    }

    public sealed class RenderSettings
    {
        public static bool fog { get; set; }

        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);

        public static float fogStartDistance { get; set; }

        public static float fogEndDistance { get; set; } = 300f;

        public static AmbientMode ambientMode { get; set; } = AmbientMode.Skybox;

        public static Color ambientLight { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);

        public static Material skybox { get; set; }

        public static Light sun { get; set; }
    }

    public sealed class SystemInfo
    {
        public static string deviceModel
        {
            get { return "PC"; }
        }

        public static string graphicsDeviceName
        {
            get { return "Stand-in Graphics Device"; }
        }

        // In megabytes.
        public static int systemMemorySize
        {
            get { return 16384; }
        }

        public static bool SupportsRenderTextureFormat(RenderTextureFormat format)
        {
            // Every format is reported as supported here, whereas Unity answers for the actual
            // device.
            return true;
        }
    }
}
