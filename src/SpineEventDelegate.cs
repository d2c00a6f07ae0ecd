/// <summary>
/// Called for a Spine animation event or when an animation completes.
/// </summary>
public delegate void SpineEventDelegate();
