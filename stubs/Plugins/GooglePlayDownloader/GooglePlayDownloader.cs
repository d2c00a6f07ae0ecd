// Stand-in for the Google Play expansion-file downloader plug-in (GooglePlayDownloader): this
// platform is not Android, so there is no expansion file and nothing to fetch.
/// <summary>Expansion-file (OBB) queries; off Android every answer is "none".</summary>
public static class GooglePlayDownloader
{
    public static bool RunningOnAndroid()
    {
        return false;
    }

    /// <summary>The folder of the expansion files; null off Android.</summary>
    public static string GetExpansionFilePath()
    {
        return null;
    }

    /// <summary>The path of the main expansion file in that folder; null off Android.</summary>
    public static string GetMainOBBPath(string expansionFilePath)
    {
        return null;
    }

    /// <summary>Starts the download of the expansion files; nothing to do off Android.</summary>
    public static void FetchOBB()
    {
    }
}
