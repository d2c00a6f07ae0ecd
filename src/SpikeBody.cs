/*
 * Deals contact damage every physics step to any IDamageable overlapping this trigger, except
 * while the owning pawn is dead, when the other object is on an ignored layer, or when it touches
 * from an ignored direction. On a successful hit it plays the attack sound and raises
 * OnDamageApplied.
 */
using UnityEngine;

/// <summary>
/// Will damage a pawn if they collide with a collider and this component is on
/// </summary>
public class SpikeBody : MonoBehaviour
{
    [SerializeField]
    private CharacterPawn pawn;

    [SerializeField]
    private float damage = 10.0f;

    [SerializeField]
    private SingleUnityLayer[] ignoreLayers;
    private int ignoreLayerMask;

    [SerializeField]
    private DirectionRange[] ignoreDirections;

    [SerializeField]
    private SoundPlayer soundPlayer;


    private OnApplyDamageDelegate onDamageApplied;
    public OnApplyDamageDelegate OnDamageApplied
    {
        get
        {
            return onDamageApplied;
        }

        set
        {
            onDamageApplied = value;
        }
    }

    private void Awake()
    {
        foreach(SingleUnityLayer layer in ignoreLayers)
        {
            ignoreLayerMask |= layer.Mask;
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        //For death particles, climbers get stuck on the spiked ball
        if ((pawn != null && pawn.IsDead) || IsInMask(other.gameObject.layer))
        {
            return;
        }

        // GetComponent looks only on the collider's own object, not its parents.
        IDamageable damageable = other.GetComponent<IDamageable>();
        if (damageable != null)
        {
            Vector2 direction = (other.bounds.center - this.transform.position);
                 direction.Normalize();

            // Ignore damage if hitting object from specific direction
            foreach(DirectionRange range in ignoreDirections)
            {
                if(MathUtilities.VectorsSimilar(range.direction, direction, range.rangeDegrees * Mathf.Deg2Rad))
                {
                    return;
                }
            }

            // Velocity carries only the owning pawn's horizontal speed, and is zero when no pawn
            // is set.
            DamageData data = new DamageData()
            {
                Damage = this.damage,
                Direction = direction,
                DamageType = eDamageType.Ground,
                Velocity = pawn != null ? new Vector2(pawn.Velocity.x, 0) : Vector2.zero,
                ID = 0
            };

            // Whether damage counted is up to the receiver; the sound and callback fire only when
            // it reports true.
            bool damageWasApplied = damageable.ApplyDamage(data, false);

            if (damageWasApplied)
            {
                if (this.soundPlayer != null)
                {
                    this.soundPlayer.Play(eSoundTypes.Attack);
                }

                if(OnDamageApplied != null)
                {
                    OnDamageApplied();
                }
            }
        }
    }

    private bool IsInMask(int layer)
    {
        // True when the layer's bit is set in the mask; e.g. layer 3 gives 8, and 8 AND the mask
        // equals 8 only if that bit is set.
        return (1 << layer & ignoreLayerMask) == (1 << layer);
    }
}
