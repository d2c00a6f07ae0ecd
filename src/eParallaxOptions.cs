using System;

/// <summary>
/// Options of a parallax layer, combined as flags.
/// </summary>
[Flags]
public enum eParallaxOptions
{
    None = 0,
    TranslateX = 1,
    TranslateY = 2,
    Stretch = 4
}
