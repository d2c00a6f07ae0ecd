using System;
using UnityEngine;

/// <summary>
/// Downloader text in one language. secondaryField is a regional variant, used for Spanish west
/// of UTC-1.
/// </summary>
[Serializable]
public class LocalizedDownloaderText
{
    public SystemLanguage language;

    public string primaryField;

    public string secondaryField;
}
