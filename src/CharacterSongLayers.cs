using System;
using UnityEngine;

/// <summary>
/// Song layers and stingers added for one character. A matching entry replaces the song's
/// stingers, even with null ones.
/// </summary>
[Serializable]
public class CharacterSongLayers
{
    public eGameDatabaseCharacters supportedCharacter;

    public AudioClip[] songLayers;

    public AudioClip beginStinger;

    public AudioClip endStinger;
}
