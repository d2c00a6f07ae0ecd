using System;

/// <summary>
/// The cutscene skin used when the given character is selected.
/// </summary>
[Serializable]
public class CharacterSpecificSkin
{
    public eGameDatabaseCharacters character;

    public string characterSkin;
}
