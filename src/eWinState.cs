/// <summary>
/// Why the final screen is shown. None is the value before either goal is reached.
/// </summary>
public enum eWinState
{
    None = 0,
    FinalBoss,
    AllEmblems
}
