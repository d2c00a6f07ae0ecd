/// <summary>
/// Characters in the order of GameDatabase.characters; a value is also the character button
/// index. character_kiddanger is the primary character and the default selection.
/// </summary>
public enum eGameDatabaseCharacters
{
    character_kiddanger = 0,
    character_captainman
}
