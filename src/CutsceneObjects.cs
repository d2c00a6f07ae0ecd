using System;

/// <summary>
/// A cutscene slot of a level. cutsceneAnimation is an eFactoryObjects name, parsed only when
/// jumpToEnd is false.
/// </summary>
[Serializable]
public class CutsceneObjects
{
    [StringAsEnum(typeof(eFactoryObjects))]
    public string cutsceneAnimation;

    public bool jumpToEnd;
}
