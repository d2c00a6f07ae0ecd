using UnityEngine;

/// <summary>
/// The Flying AI Controller for the ObeliskAI bird.
/// Used to patrol from target to target.
/// </summary>
public class FlyingAIController : EnemyController
{
	/// <summary>
	/// Update this instance.
	/// Get the current target and move towards.
	/// </summary>
	private void Update ()
	{
		if (Pawn != null && Pawn.IsDead == false)
		{
			// Get next target and compute direction towards
			Vector2 target = targets [currentTarget] + initialPosition;
			Vector2 direction = target - new Vector2 (Pawn.transform.position.x, Pawn.transform.position.y);
			Vector2 normDir = direction.normalized;

			Pawn.Move (normDir);
			// Setting transform.right turns the sprite to face its movement; normalizing a zero
			// direction gives zero.
			Pawn.transform.right = normDir;

			// Check if we reached the target, if so get new target
			if (direction.sqrMagnitude < targetRadius * targetRadius)
			{
				// The index wraps around, so the patrol loops through the targets forever.
				currentTarget = (currentTarget + 1) % targets.Length;
			}
		}
	}

	/// <summary>
	/// Possess the specified pawn.
	/// </summary>
	public override void PossessPawn (CharacterPawn pawn)
	{
		base.PossessPawn (pawn);

		// Eliminate gravity
		Pawn.GravityScale = 0;

		// Set start position
		initialPosition = Pawn.transform.position;
	}

	// Attributes
	[Header("Gameplay")]
	/// <summary>The targets.</summary>
	[SerializeField]
	private Vector2[] targets;
	/// <summary>The target radius.</summary>
	[SerializeField]
	private float targetRadius = 0.5f;

	// Cache
	/// <summary>The current target index.</summary>
	private int currentTarget;
	/// <summary>The initial position.</summary>
	private Vector2 initialPosition = Vector2.zero;
}
