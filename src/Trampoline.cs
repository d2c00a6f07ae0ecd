using UnityEngine;

public class Trampoline : MonoBehaviour
{
    private static EventDelegate onTrampolined;

    /// <summary>
    /// Passed to VectorsSimilar as the angle tolerance; the same call elsewhere takes radians.
    /// </summary>
    private const float DirectionThreshold = 0.8975979f;

    [SerializeField]
    private CharacterPawn pawn;

    [SerializeField]
    [Range(0, 360)]
    float spikeAngle;
    [SerializeField]
    private SoundPlayer trampolineSoundEffect;
    [SerializeField]
    private float selfDamageOnBounce = 10.0f;

    [StringAsEnum(typeof(eFactoryObjects))]
    [SerializeField]
    private string bounceEffect = eFactoryObjects.EnemyHitEffect.ToString();

    /// <summary>
    /// Static, so one handler set is shared by every trampoline.
    /// </summary>
    public static EventDelegate OnTrampolined
    {
        get { return onTrampolined; }
        set { onTrampolined = value; }
    }

    public eFactoryObjects BounceEffect
    {
        get
        {
            return (eFactoryObjects)System.Enum.Parse(typeof(eFactoryObjects), bounceEffect);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        //If the other collider does not contain the correct
        //tag then we do not have a player
        if ((pawn == null || !pawn.IsDead) && other.transform.root.CompareTag("Player"))
        {
            CharacterPawn otherPawn = other.GetComponent<CharacterPawn>();

            if (otherPawn != null)
            {
                // Spike lies towards the top of the collider (mario stomp)
                Vector2 spike = new Vector2(Mathf.Cos(spikeAngle * Mathf.Deg2Rad), Mathf.Sin(spikeAngle * Mathf.Deg2Rad));

                // Find the direction the player collides with the spiked ball
                Vector2 direction = (Vector2)(other.bounds.center - this.transform.position);
                direction.Normalize();

                // Player has to be facing the spikes to get a bounce
                if (MathUtilities.VectorsSimilar(spike, direction, DirectionThreshold))
                {
                    JumpOffEnemy(otherPawn);
                    trampolineSoundEffect.Play(eSoundTypes.Bounce);

                    TrampolineEffect(otherPawn.transform.position);

                    if (this.pawn != null)
                    {
                        if(OnTrampolined != null)
                        {
                            OnTrampolined();
                        }

                        // Damage ourselves
                        DamageData data = new DamageData()
                        {
                            Damage = selfDamageOnBounce,
                            Direction = Vector2.down,
                            DamageType = eDamageType.Bounce,
                            Velocity = new Vector2(otherPawn.Velocity.x, 0.0f),
                            ID = 0
                        };

                        // Each bounce damages this pawn, so it can be stomped to death.
                        pawn.ApplyDamage(data, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Launches a character pawn in an upward direction using data from the collison.
    /// </summary>
	public static void JumpOffEnemy(CharacterPawn pawn)
    {
        // A pawn without Movement jumps with zero strength.
        float jumpStrength = pawn.Movement != null ? pawn.Movement.JumpHeight : 0.0f;

        if(pawn.PawnController is PlayerController)
        {
            PlayerController controller = pawn.PawnController as PlayerController;

            // Holding contact scales the bounce by HeldTrampolineStrength, otherwise by
            // NotHeldTrampolineStrength.
            if(controller.ContactHeld)
            {
                jumpStrength *= controller.HeldTrampolineStrength;
            }
            else
            {
                jumpStrength *= controller.NotHeldTrampolineStrength;
            }

            // Force a State change to jump
            controller.ForceJumpState();

            // Reset jet gloves
            controller.ResetJetGloves();
            
            // Reset double jump
            controller.ResetDoubleJump();
        }

        pawn.Jump(jumpStrength);
    }

    private void TrampolineEffect(Vector3 pawnPosition)
    {
        GameObject effect = FactoryDatabase.Instance.RequestObjectFromFactory(this.BounceEffect, true);
        effect.transform.position = pawnPosition;
        Effect bounceParticles = effect.GetComponent<Effect>();
        bounceParticles.Play();
    }
}
