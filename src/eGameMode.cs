/// <summary>
/// The game mode a level is played in.
/// </summary>
public enum eGameMode
{
    Level = 0,
    Boss
}
