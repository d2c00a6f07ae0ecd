using UnityEngine;

/// <summary>
/// Extends functionaltiy for CharacterPawns to make a jump when it can.
/// </summary>
public class JumpingExtension : MonoBehaviour
{
    // Time between jumps
    [SerializeField]
    private float timeBeforeFirstJump;
    /// <summary>
    /// A negative value disables jumping after the first jump; a negative timeBeforeFirstJump
    /// disables jumping entirely.
    /// </summary>
    [SerializeField]
    private float timeBetweenJumps = -1;

    // Animation delay for squeezing
    [SerializeField]
    private float leadUpJumpTime = 1f;

    // Start Booleans
    private bool startedJumping = false;

    // Screen Booleans
    private bool leadingUp = true;

    [SerializeField]
    private float ceilingHeightCheck = 1f;
    [SerializeField]
    private SingleUnityLayer[] ceilingLayers;
    [SerializeField]
    private CharacterPawn pawn;

    // Jump Variables
    private bool inAir;
    private float jumpTimer;

    private int ceilingMask;

    private void Awake()
    {
        // All ceiling layers are combined into one mask for the upward raycast.
        foreach (SingleUnityLayer layer in ceilingLayers)
        {
            ceilingMask |= layer.Mask;
        }
    }

    private void OnEnable()
    {
        // Timers restart on every enable so a recycled pawn waits again before its first jump.
        jumpTimer = Time.time;
        leadingUp = true;
        startedJumping = false;
    }

    // Use this for initialization
    void Start() 
    {
        pawn.Run();
	}

    // Update is called once per frame
    void Update()
    {
        //Jumping based on the input
        if (pawn != null && !pawn.IsDead)
        {
            float localTimeBetweenJumps = timeBetweenJumps;

            if (!startedJumping)
            {
                // Until the first jump, timeBeforeFirstJump is used instead; e.g. 2 s first, then
                // every timeBetweenJumps.
                localTimeBetweenJumps = this.timeBeforeFirstJump;
            }

            // If there's no time between jumps then we don't do anything
            if(localTimeBetweenJumps < 0)
            {
                return;
            }

            // The crouch starts leadUpJumpTime early; e.g. with 3 s between jumps and 1 s lead, it
            // crouches after 2 s and jumps after 3 s.
            if (leadingUp && Time.time - jumpTimer > localTimeBetweenJumps - leadUpJumpTime && pawn.IsGrounded)
            {
                //animation play crouch
                AnimatedCharacterPawn animatedPawn = pawn as AnimatedCharacterPawn;
                // The pawn must be an AnimatedCharacterPawn, or this cast yields null.
                animatedPawn.PlayAnimation(eAnimations.Crouch, 1f);
                leadingUp = false;
            }
            else if (pawn.IsGrounded && Time.time - jumpTimer > localTimeBetweenJumps && !IsThereACeiling())
            {
                pawn.Jump();
                jumpTimer = Time.time;
                startedJumping = true;
                leadingUp = true;
            }

            // Switch to running animation
            if(inAir && pawn.IsGrounded)
            {
                pawn.Run();
            }

            inAir = !pawn.IsGrounded;
        }
    }

    private bool IsThereACeiling()
    {
        RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.up, ceilingHeightCheck, ceilingMask);

        return hit.collider != null;
    }
}
