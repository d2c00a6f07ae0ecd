/// <summary>
/// Raised when the player attacks, with the index of the attack clip.
/// </summary>
public delegate void OnAttackDelegate(int clipIndex);
