/// <summary>
/// How damage was dealt, which decides how the damaged pawn reacts.
/// </summary>
public enum eDamageType
{
    Ground = 0,
    InAir,
    Bounce,
    Projectile
}
