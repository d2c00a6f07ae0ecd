// Stand-in for the engine's application facts (UnityEngine.Application): plain values from the settings.
namespace UnityEngine
{
    /// <summary>Application facts: version from the settings, always focused, no network unless the host sets it; Quit is logged.</summary>
    public static class Application
    {
        public static string version => ProjectSettings.Version;

        public static bool isFocused { get; internal set; } = true;

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>NotReachable unless the host says otherwise (EngineHost.SetInternetReachability).</summary>
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.NotReachable;

        public static SystemLanguage systemLanguage => SystemLanguage.English;

        public static void Quit() => Debug.Log("Application.Quit");
    }
}
