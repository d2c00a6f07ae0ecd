/// <summary>
/// Something that can take damage. Returns true when the damage was applied.
/// </summary>
public interface IDamageable
{
    bool ApplyDamage(DamageData damageData, bool ignoreDamageScale);
}
