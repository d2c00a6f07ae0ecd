using UnityEngine;

/// <summary>
/// Attack AI Controller implementation for a crawler pawn.
/// </summary>
public class AttackAIController : EnemyController
{
	/// <summary>
	/// Implements posssessing the pawn.
	/// </summary>
	public override void PossessPawn (CharacterPawn pawn)
	{
		base.PossessPawn (pawn);

		// The handler is added after base.PossessPawn sets Pawn and removed before
		// base.UnpossessPawn clears it; that order keeps the subscription count balanced.
		Pawn.OnAttackEnd += OnAttackEnd;

		Pawn.Idle ();
	}

	/// <summary>
	/// Implements unpossessing the pawn.
	/// </summary>
	public override void UnpossessPawn ()
	{
		Pawn.OnAttackEnd -= OnAttackEnd;

		base.UnpossessPawn ();
	}

	/// <summary>
	/// Resets the controller.
	/// </summary>
	public override void Reset ()
	{
		if (Pawn != null)
		{
			Pawn.Idle ();
		}

		base.Reset ();
	}

	/// <summary>
	/// Update the controller.
	/// </summary>
	private void Update ()
	{
		if (Pawn != null)
		{
			if (Pawn.IsDead == false && Pawn.Attacking == false)
			{
				// Perform cast from our center, to see if we hit a player
				int hits = Physics2D.CircleCastNonAlloc (Pawn.transform.position, attackDetectRadius, Vector2.zero, raycastCache, attackDetectRadius, attackCheckLayers);

				for (int i = 0; i < hits; ++i)
				{
					RaycastHit2D hit = raycastCache [i];

					IDamageable dmg = hit.collider.GetComponent<IDamageable> ();
					// The root tag is checked because the hit collider may belong to a child of
					// the player. BeginAttack can fire once per matching hit in the same frame.
					if (dmg != null && hit.transform.root.CompareTag ("Player"))
					{
						// Player got hit!
						Pawn.BeginAttack ();
					}
				}
			}
		}
	}

	/// <summary>
	/// Called when the attack ended.
	/// Resets the pawn back to idle.
	/// </summary>
	private void OnAttackEnd ()
	{
		if (Pawn != null)
		{
			Pawn.Idle ();
		}
	}

	// Attributes
	/// <summary>The layers to check the player on.</summary>
	[SerializeField]
	private LayerMask attackCheckLayers;

	/// <summary>The radius if the attack detection ray cast.</summary>
	[SerializeField]
	private float attackDetectRadius;

	// Cache
	/// <summary>The cahced raycast results.</summary>
	private RaycastHit2D[] raycastCache = new RaycastHit2D[20];
}
