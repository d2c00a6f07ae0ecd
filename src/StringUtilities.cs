using System;

/// <summary>
/// Text formatting helpers.
/// </summary>
public static class StringUtilities
{
    /// <summary>
    /// Formats seconds as "m:ss", rounded up to whole seconds and never below zero, so 59.2 shows
    /// as "1:00" and -3 as "0:00".
    /// </summary>
    public static string ToTime(float seconds)
    {
        int wholeSeconds = (int)Math.Ceiling(Math.Max(seconds, 0f));
        return string.Format("{0}:{1:00}", wholeSeconds / 60, wholeSeconds % 60);
    }
}
