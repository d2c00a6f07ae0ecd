using System;

/// <summary>
/// Maps a skin type to the name of a skin in the skeleton data.
/// </summary>
[Serializable]
public class SkinEnumPair
{
    public eSkinnerSkinType type;

    public string skinName;
}
