/// <summary>
/// The kind of database entry an unlock condition refers to.
/// </summary>
public enum eGameDatabaseEntries
{
    Characters = 0,
    Levels,
    Worlds
}
