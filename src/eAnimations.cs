/// <summary>
/// Character animations. Values run from 0 without gaps: GameAnimation sizes its table by the
/// number of names and indexes it by the value. None stops every animation, and Stop as an
/// additive animation type means "no additive animation". Animation events pass the names as
/// strings, so a renamed member breaks them.
/// </summary>
public enum eAnimations
{
    None = 0,
    Idle,
    Run,
    Jump,
    Fall,
    Land,
    Crouch,
    Slide,
    Slide2Run,
    Attack,
    Hurt,
    Die,
    Dive,
    Disgruntled,
    Stop
}
