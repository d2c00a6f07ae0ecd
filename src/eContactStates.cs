using System;

/// <summary>
/// Events found for a contact in one update, combined as flags. Nothing is the empty set, and a
/// state equal to Down means only Down.
/// </summary>
[Flags]
public enum eContactStates
{
    Nothing = 0,
    Down = 1,
    Tap = 2,
    Swipe = 4,
    Up = 8
}
