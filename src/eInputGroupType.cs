/// <summary>
/// The two input groups. The values index arrays of length 2, so only 0 and 1 are valid.
/// </summary>
public enum eInputGroupType
{
    Gameplay = 0,
    UI = 1
}
