using UnityEngine;

/// <summary>
/// This AI will start at a position and walk back and forth
/// at a certain distance. 
/// </summary>
public class PointToPointAIController : EnemyController
{
    float initialPosition;
    float direction = 1;

    [SerializeField]
    float paceDistance = 2;

    // Update is called once per frame
    void Update()
    {
        if (Pawn != null &&
            !Pawn.IsDead)
        {
            // Signed x offset from where the pawn was possessed; beyond paceDistance on either
            // side it turns back.
            float xDistanceToInitialPosition = Pawn.transform.position.x - initialPosition;

            if (xDistanceToInitialPosition > paceDistance)
            {
                direction = -1;
            }
            else if (xDistanceToInitialPosition < -paceDistance)
            {
                direction = 1;
            }
            else if (Mathf.Abs(Pawn.Velocity.x) < 0.05f)
            {
                direction = direction * -1;
            }

            Pawn.Move(Vector2.right * direction, 1);

            // Update the animation
            if (!Pawn.IsRunning())
            {
                Pawn.Run();
            }
        }
    }

    public override void PossessPawn(CharacterPawn pawn)
    {
        base.PossessPawn(pawn);

        // The pacing centre is fixed at possession; a pooled controller recentres on its next
        // pawn.
        initialPosition = Pawn.transform.position.x;
    }
}
