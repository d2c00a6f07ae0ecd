/*
 * Puts the possessed pawn into its idle state on possession and again whenever the controller is
 * reset.
 */
using UnityEngine;

public class IdleAIController : EnemyController
{
    public override void PossessPawn(CharacterPawn pawn)
    {
        base.PossessPawn(pawn);

        Pawn.Idle();
    }

    public override void Reset()
    {
        base.Reset();

        if(Pawn != null)
        {
            Pawn.Idle();
        }
    }
}
