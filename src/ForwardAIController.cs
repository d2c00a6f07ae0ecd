/*
 * Pushes the possessed pawn along a fixed horizontal direction every frame, landing it on
 * touchdown and running again when its land-ended event fires.
 */
using UnityEngine;

public class ForwardAIController : EnemyController
{
    bool inAir;

	[Header("Prefabs")]
    [SerializeField]
    float direction = 1;

	// Update is called once per frame
	void Update() 
    {
        if (Pawn != null && !Pawn.IsDead)
        {
            // inAir still holds last frame's value, so Land fires only on the first grounded frame
            // after being airborne.
            if (inAir && Pawn.IsGrounded && !Pawn.IsRunning())
            {
                Pawn.Land();
            }

            inAir = !Pawn.IsGrounded;

            Pawn.Move(Vector2.right * this.direction, 1);
        }
	}

    // Overrides
    public override void PossessPawn(CharacterPawn pawn)
    {
        base.PossessPawn(pawn);

        Pawn.OnLandEnded += Run;

        Pawn.Run();
    }

    public override void UnpossessPawn()
    {
        Pawn.OnLandEnded -= Run;
        base.UnpossessPawn();
    }

    // Helpers

    void Run()
    {
        Pawn.Run();
    }
}
