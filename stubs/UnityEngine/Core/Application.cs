// Stand-in for the engine's application facts (UnityEngine.Application): plain values from the settings.
namespace UnityEngine
{
    /// <summary>Application facts: version from the settings, always focused, no network and English unless the host sets them; Quit saves the PlayerPrefs and is logged.</summary>
    public static class Application
    {
        public static string version => ProjectSettings.Version;

        public static bool isFocused { get; internal set; } = true;

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>NotReachable unless the host says otherwise (EngineHost.SetInternetReachability).</summary>
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.NotReachable;

        /// <summary>English unless the host says otherwise (EngineHost.SetSystemLanguage).</summary>
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;

        /// <summary>Writes the PlayerPrefs, as the engine does when the application quits.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Debug.Log("Application.Quit");
        }
    }
}
