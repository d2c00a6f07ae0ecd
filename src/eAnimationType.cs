/// <summary>
/// Wave shapes for the HUD timer pulse. SuccessMenuController declares its own nested
/// eAnimationType, which hides this one inside that class.
/// </summary>
public enum eAnimationType
{
    AnimationCurve = 0,
    SawTooth,
    BounceWave,
    SineWave
}
