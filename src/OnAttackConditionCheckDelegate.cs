using UnityEngine;

/// <summary>
/// Checked before a pawn takes damage; every check must return true for the damage to land.
/// </summary>
public delegate bool OnAttackConditionCheckDelegate(float damage, Vector2 direction);
