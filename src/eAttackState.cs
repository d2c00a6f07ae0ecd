/// <summary>
/// Phases of the player's attack: the attack itself, then the delay before the next one.
/// </summary>
public enum eAttackState
{
    Attacking = 0,
    PostDelay
}
