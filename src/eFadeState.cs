/// <summary>
/// The state a Fader has reached. A Fader starts faded out.
/// </summary>
public enum eFadeState
{
    FadeIn = 0,
    FadeOut
}
