/*
 * Enemy controller that waits until the first player's pawn comes within a horizontal distance,
 * then repeatedly prepares a jump from idle, drifts forward while airborne, plays fall and land
 * animations, and goes back to idle when the landing ends, which also restarts the jump timer. The
 * player pawn is cached from the spawn event, and Reset clears the jump state for reuse.
 */
using UnityEngine;

public class JumpAIController : EnemyController
{
    [SerializeField]
    float direction = 1;

    bool beginJumping;
    float jumpTimer;
    bool inAir;
    CharacterPawn playerPawn;

    protected override void OnEnable()
    {
        base.OnEnable();
        GameMode.OnPlayersSpawned += OnPlayersSpawned;

        // in case players already spawned
        OnPlayersSpawned();
    }

    protected override void OnDisable()
    {
        GameMode.OnPlayersSpawned -= OnPlayersSpawned;

        base.OnDisable();
    }

    void OnPlayersSpawned()
    {
        if (playerPawn == null && GameManager.ActiveGameMode != null &&
            GameManager.ActiveGameMode.GameState.PlayerStates.Count > 0 &&
            GameManager.ActiveGameMode.GameState.PlayerStates[0].PlayerController != null &&
            GameManager.ActiveGameMode.GameState.PlayerStates[0].PlayerController.Pawn != null)
        {
            playerPawn = GameManager.ActiveGameMode.GameState.PlayerStates[0].PlayerController.Pawn;
        }
    }

    // Update is called once per frame
    void Update() 
    {
        if(Pawn != null && 
           !Pawn.IsDead && 
           playerPawn != null)
        {
            if(!beginJumping)
            {
                float xDistToPlayer = Mathf.Abs(playerPawn.transform.position.x - Pawn.transform.position.x);

                // Only horizontal distance is checked; once triggered, beginJumping stays set
                // until Reset.
                if(xDistToPlayer <= Pawn.Movement.JumpDetectRadius)
                {
                    beginJumping = true;
                }
            }
            else
            {
                // Landing
                if (inAir && Pawn.IsGrounded && 
                    !Pawn.IsLanding())
                {
                    // Velocity is zeroed on touchdown so the pawn stops where it lands.
                    Pawn.Land();
                    Pawn.Velocity = Vector2.zero;
                }
                else if(!Pawn.IsGrounded)
                {
                    // Fall plays only while moving down and not already falling, so it is not
                    // restarted each frame.
                    if(Pawn.Velocity.y < 0 &&
                       !Pawn.IsFalling())
                    {
                        Pawn.Fall();
                    }
                }

                inAir = !Pawn.IsGrounded;

                // Jumping
                if (Pawn.IsGrounded && 
                    Time.time - jumpTimer > Pawn.Movement.TimeBetweenJumps && 
                    Pawn.IsIdling())
                {
                    // A jump is prepared only from idle after TimeBetweenJumps since Idle last
                    // stamped jumpTimer; e.g. with 2 s the pawn waits 2 s after each landing ends.
                    Pawn.PrepareForJump();
                }

                // Movement
                if (CanMoveForward() && inAir)
                {
                    // Forward movement is applied only while airborne, so the pawn stays put
                    // between jumps.
                    Pawn.Move(Vector2.right * direction, 1);
                }
            }
        }
	}

    // Overrides
    public override void PossessPawn(CharacterPawn pawn)
    {
        base.PossessPawn(pawn);

        Pawn.OnLandEnded += Idle;

        Idle();
    }

    public override void UnpossessPawn()
    {
        Pawn.OnLandEnded -= Idle;
        base.UnpossessPawn();
    }

    public override void Reset()
    {
        base.Reset();

        jumpTimer = 0;
        beginJumping = false;
        inAir = false;
    }

    // Helpers
    void Idle()
    {
        Pawn.Idle();
        jumpTimer = Time.time;
    }

    bool CanMoveForward()
    {
        if(Pawn.Movement != null)
        {
            return Pawn.Movement.MaxHorizontalVelocity > 0;
        }

        return false;
    }
}
