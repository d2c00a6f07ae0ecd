// Stand-in for the engine's application facts (UnityEngine.Application, UnityEngine.RuntimePlatform): plain values from the settings.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
    }

    /// <summary>Application facts: version from the settings, always focused, no network unless the host sets it; Quit and OpenURL are logged.</summary>
    public static class Application
    {
        public static string version => ProjectSettings.Version;

        public static bool isFocused { get; internal set; } = true;

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>NotReachable unless the host says otherwise (EngineHost.SetInternetReachability).</summary>
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.NotReachable;

        public static SystemLanguage systemLanguage => SystemLanguage.English;

        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static string persistentDataPath => EngineHost.PersistentDataPath;

        public static void Quit() => Debug.Log("Application.Quit");

        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
    }
}
