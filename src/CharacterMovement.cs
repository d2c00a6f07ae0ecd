using UnityEngine;

/// <summary>
/// Handles most of the low-level character movement code.
///
/// To perform a movement, simply call Move() with the direction needed.
/// FixedUpdate() will take care of the movement to be performed.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class CharacterMovement : MonoBehaviour 
{
	#region PUBLIC_VARIABLES
	[SerializeField]
	private float groundCheckHeightOffset = 0.0f;

	[SerializeField]
	private LayerMask groundCheckLayers;
	
	[SerializeField]
	private float timeBetweenJumps;

	[SerializeField]
	private Rigidbody2D rigidBody;

	private bool isGrounded;

	private float lastYWhileGrounded;

	[SerializeField]
	private CharacterPawn pawn;

	[SerializeField]
	private Collider2D pawnCollider;

	private float horizontalVelocity;
	#endregion

	#region PRIVATE_VARIABLES
	[HeaderAttribute("Movement")]

	/// <summary>
	/// How high will the character jump?
	/// </summary>
	[SerializeField]
	private float jumpHeight = 3.2f;

	/// <summary>
	/// How fast will the character reach its maximum velocity?
	/// </summary>
	[SerializeField]
	private float acceleration = 10f;

	/// <summary>
	/// What is the maximum possible velocity on the x-axis?
	/// </summary>
	[SerializeField]
	private float maxHorizontalVelocity = 8f;

	/// <summary>
	/// What is the maximum possible velocity on the x-axis while attacking?
	/// </summary>
	[SerializeField]
	private float maxHorizontalAttackVelocity = 8.0f;

	/// <summary>
	/// What is the max falling speed?
	/// </summary>
	[SerializeField]
	private float terminalVelocity = 30f;

	[SpaceAttribute]

	/// <summary>
	/// When switching from left to right, how quickly will the character turn around?
	/// </summary>
	[SerializeField]
	private float turnAroundFactor = 1f;

	/// <summary>
	/// When stopping horizontal movement, how quickly will the character halt?
	/// </summary>
	[SerializeField]
	private float stopFactor = 1f;

	[HeaderAttribute("Ground Query")]

	/// <summary>
	/// How far down from the character will we check for the ground?
	/// </summary>
	[SerializeField]
	private float groundCheckDistance = 0.5f;

	[SerializeField]
	private float jumpDetectRadius = 5.0f;


	/// <summary>
	/// The current change in velocity for this frame
	/// </summary>
	private Vector2 velocityChange = Vector2.zero;
	private Vector2 accelerationSum = Vector2.zero;

	private RaycastHit2D[] rayHitCache = new RaycastHit2D[MaxBoxCastColliderCount];
	#endregion

	public float JumpHeight
	{
		get
		{
			return jumpHeight;
		}
		set
		{
			jumpHeight = value;
		}
	}

	public float Acceleration
	{
		get
		{
			return acceleration;
		}
		set
		{
			acceleration = value;
		}
	}

	public float MaxHorizontalVelocity
	{
		get
		{
			return maxHorizontalVelocity;
		}
		set
		{
			maxHorizontalVelocity = value;
		}
	}

	public float MaxHorizontalAttackVelocity
	{
		get
		{
			return maxHorizontalAttackVelocity;
		}
		set
		{
			maxHorizontalAttackVelocity = value;
		}
	}

	public float JumpDetectRadius
	{
		get
		{
			return jumpDetectRadius;
		}
	}

	public float TimeBetweenJumps
	{
		get
		{
			return timeBetweenJumps;
		}
		set
		{
			timeBetweenJumps = value;
		}
	}

	private Rigidbody2D RigidBody
	{
		get
		{
			return rigidBody;
		}
	}

	public Vector2 VelocityChange
	{
		get
		{
			return velocityChange;
		}
		set
		{
			velocityChange = value;
		}
	}

	public bool IsGrounded
	{
		get
		{
			return isGrounded;
		}
	}

	public float LastYWhileGrounded
	{
		get
		{
			return lastYWhileGrounded;
		}
	}

	public Collider2D PawnCollider
	{
		get
		{
			return pawnCollider;
		}
	}

	public float HorizontalVelocity
	{
		get
		{
			return horizontalVelocity;
		}
		set
		{
			horizontalVelocity = value;
		}
	}

	private void Start()
	{
		horizontalVelocity = maxHorizontalVelocity;
	}
	
	/// <summary>
	/// Physics step order: check ground, fold the accumulated acceleration into velocityChange,
	/// apply it with clamping, clear both accumulators, then cap the falling speed.
	/// </summary>
	private void FixedUpdate()
	{
		if(pawn != null && !pawn.IsDead)
		{
			isGrounded = CheckForGroundCollision(groundCheckDistance);

			if(isGrounded)
			{
				lastYWhileGrounded = transform.position.y;
			}

			if(isGrounded)
			{
				lastYWhileGrounded = transform.position.y;
			}
			
			// Apply movement to the character
			ApplyAcceleration();	
			ApplyVelocity();
			
			velocityChange = Vector2.zero;
			accelerationSum = Vector2.zero;

			Vector2 velocity = rigidBody.velocity;
			
			// Cap falling speed
			velocity.y = Mathf.Max(velocity.y, -terminalVelocity);
			
			rigidBody.velocity = velocity;
		}
	}
	
	/// <summary>
	/// Calculates the initial velocity required in order for the character to reach the desired jump height. 
	/// </summary>
	/// <returns>The initial velocity required to reach the jump height.</returns>
	public static float CalculateInitialVelocity(float jumpHeight, float acceleration)
	{
		// With no gravity the height itself is returned as a velocity, which avoids dividing by
		// zero.
		if(acceleration == 0)
		{
			return jumpHeight;
		}

		// Acceleration is negative gravity, which keeps the square root real; the result equals
		// sqrt(2*h*|g|). Example: h=3.2, g=-9.81 gives about 7.92.
		return 2f * jumpHeight / Mathf.Sqrt(-2f * jumpHeight / acceleration);
	}
	
	/// <summary>
	/// Helper function to prevent the sum of addedVelocity and currentVelocity from exceeding the given limits.
	/// </summary> 
	private static void AccumulateVelocity(
		ref float addedVelocity,
		float currentVelocity,
		float maximumVelocity,
		float minimumVelocity
		)
	{
		float finalVelocity = 0;

		// Once the current velocity is already outside the limits, no horizontal change is added
		// in this step.
		if (currentVelocity > maximumVelocity || currentVelocity < minimumVelocity)
		{
			addedVelocity = 0;
			return;
		}
		
		float newVelocity = addedVelocity + currentVelocity;
		if (newVelocity > maximumVelocity)
		{
			finalVelocity = maximumVelocity - currentVelocity;
		}
		else if (newVelocity < minimumVelocity)
		{
			finalVelocity = minimumVelocity - currentVelocity;
		}
		else
		{
			finalVelocity = addedVelocity;
		}
		
		addedVelocity = finalVelocity;
	}

	/// <summary>
	/// Apply some movement (direction) to the player.
	/// </summary>
	/// <param name="direction">Movement direction.</param>
	public void Move(
		Vector2 direction,
		float movementAmount = 1.0f
	)
	{
		// Accumulates until the next FixedUpdate, so several calls in one step add up.
		accelerationSum += direction*acceleration*movementAmount;
	}
	
	/// <summary>
	/// Causes the player to jump
	/// </summary>
	public void Jump()
	{
		Jump(jumpHeight);
	}

	public void Jump(float height)
	{
		// Only the vertical part is replaced, so horizontal input already queued this step
		// survives the jump.
		velocityChange.y = 0;

		float newVelocity = CalculateInitialVelocity(height, Physics2D.gravity.y*RigidBody.gravityScale);

		Vector2 velocity = Vector2.up * newVelocity;

		velocityChange += velocity;
	}

	/// <summary>
	/// Get the initial jump velocity magnitude
	/// </summary>
	/// <returns></returns>
	public float GetInitialJumpSpeed()
	{
		return CalculateInitialVelocity(jumpHeight, Physics2D.gravity.y * RigidBody.gravityScale);
	}

	/// <summary>
	/// Calculates the total time the character will be in the sky.
	/// </summary>
	public float GetJumpDuration()
	{
		float gravity = Physics2D.gravity.y*RigidBody.gravityScale;

		float initialVelocity = CalculateInitialVelocity(jumpHeight, gravity);

		// Rise plus fall time, 2v/|g|.
		return (initialVelocity)/(-0.5f*gravity);
	}

	public float GetJumpHorizontalDistance()
	{
		return horizontalVelocity * GetJumpDuration();
	}

	private void ApplyAcceleration()
	{
		Vector2 addedAcceleration = accelerationSum*Time.fixedDeltaTime;
		
		velocityChange += addedAcceleration;
	}

	private void ApplyVelocity()
	{
		Vector2 currentVelocity = RigidBody.velocity;
		
		AccumulateVelocity(
			ref velocityChange.x, 
			currentVelocity.x, 
			horizontalVelocity,
			-horizontalVelocity);

		currentVelocity += velocityChange;

		// With no horizontal change the velocity eases toward zero. A change opposite to the
		// motion eases toward the change at turnAroundFactor.
		if(velocityChange.x == 0)
		{
			// Deacceleration towards 0
			currentVelocity.x = Mathf.Lerp(currentVelocity.x, 0, Time.fixedDeltaTime * stopFactor);
		}
		else
		{
			float velocitySign = Mathf.Sign(velocityChange.x);			
			float currentVelocitySign = Mathf.Sign(currentVelocity.x);

			if(velocitySign != currentVelocitySign)
			{
				currentVelocity.x = Mathf.Lerp(currentVelocity.x, velocityChange.x, Time.fixedDeltaTime * turnAroundFactor);
			}
		}

		RigidBody.velocity = currentVelocity;
	}

	private const int MaxBoxCastColliderCount = 10;

	public bool CheckForGroundCollision(float checkDistance)
	{
		// cant be grounded while flying up (like when using a propeller)
		if(RigidBody.velocity.y > 0.0f)
		{
			return false;
		}

		Vector2 rayCastStart = MathUtilities.ToVector2(PawnCollider.bounds.center);
		rayCastStart.y += groundCheckHeightOffset;
		Vector2 boxSize = PawnCollider.bounds.size;
		float angle = 0.0f;
		Vector2 direction = Vector2.down;
		// Casts the collider's whole bounds downward and keeps at most 10 hits. Trigger colliders
		// are skipped so they never count as ground.
		int hitCount = Physics2D.BoxCastNonAlloc(rayCastStart, boxSize, angle, direction, rayHitCache, checkDistance, groundCheckLayers);

		for(int i = 0; i < hitCount; ++i)
		{
			if (rayHitCache[i].collider != null && !rayHitCache[i].collider.isTrigger)
			{
				return true;
			}
		}
		
		return false;
	}
}
