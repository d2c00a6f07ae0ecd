/// <summary>
/// Result of a match. None is the value after a reset.
/// </summary>
public enum eGameWinState
{
    None = 0,
    Win,
    Loss
}
