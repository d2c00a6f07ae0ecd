using UnityEngine;

/// <summary>
/// Raised when a damage node receives damage.
/// </summary>
public delegate void OnDamageAppliedDelegate(float damage, Vector2 direction);
