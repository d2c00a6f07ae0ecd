/// <summary>
/// Raised when a pawn takes damage.
/// </summary>
public delegate void OnDamageDelegate(DamageData damageData);
