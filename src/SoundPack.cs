using System;

/// <summary>
/// The clips for one sound type and the sound group they play in. One clip is picked at random
/// for each play, so the array must not be empty.
/// </summary>
[Serializable]
public struct SoundPack
{
    public eSoundTypes soundType;

    public eSoundGroup groupType;

    public AudioClipEntry[] audioClips;
}
