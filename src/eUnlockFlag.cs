/// <summary>
/// Flags stored in the save data by name, as "ID_flag", so the names must not change.
/// </summary>
public enum eUnlockFlag
{
    LevelBeaten = 0
}
