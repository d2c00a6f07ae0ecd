// Stand-in for the engine's display and device facts (UnityEngine.Screen, UnityEngine.SystemInfo): fixed plain values.
namespace UnityEngine
{
    /// <summary>The screen: 1920 x 1080.</summary>
    public static class Screen
    {
        public static int width { get; internal set; } = 1920;

        public static int height { get; internal set; } = 1080;
    }

    /// <summary>Device facts: a fixed 4-core 2 GHz device, so runs are repeatable.</summary>
    public static class SystemInfo
    {
        public static int processorCount => 4;

        public static int processorFrequency => 2000;
    }
}
