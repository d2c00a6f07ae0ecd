using System;
using UnityEngine;

/// <summary>
/// One clip of a sound pack and whether it loops.
/// </summary>
[Serializable]
public class AudioClipEntry
{
    public AudioClip audioClip;

    public bool loop;
}
