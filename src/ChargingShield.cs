using System.Collections;
using UnityEngine;

/// <summary>
/// Shield powerup that blocks incoming attacks from every direction except straight above, and
/// destroys hazards it touches for its lifetime.
/// </summary>
public class ChargingShield : Powerup, IPoolable {
    /// <summary>
    /// Passed to VectorsSimilar as its tolerance; both the attack check and the trigger check use
    /// it, so changing it moves both edges of the open gap together.
    /// </summary>
    private const float AngleEpsilon = 0.8975979f;
    private static readonly Vector2 UnprotectedDirection = Vector2.up;

    [SerializeField]
    [StringAsEnumAttribute(typeof(eFactoryObjects))]
    private string hitEffect = eFactoryObjects.BulletHitEffect.ToString();
    [SerializeField]
    private SoundPlayer hitSound;
    [SerializeField]
    private float timeToFade = 0.5f;
    [SerializeField]
    private SpriteRenderer spriteRenderer;
    private float lifetime = 2f;
    private float birthTime;
    private PlayerController controller;
    private float soundDelay = 0f;

    // Pooled Object Fields
    private Pool ownerPool;

    /// <summary>
    /// The hit effect.
    /// </summary>
    public eFactoryObjects HitEffect {
        get { return (eFactoryObjects)System.Enum.Parse(typeof(eFactoryObjects), hitEffect); }
    }


    /// <summary>
    /// How long to protect the player.
    /// </summary>
    public float Lifetime {
        get { return lifetime; }
        set { lifetime = value; }
    }

    /// <summary>
    /// On update; if we're timing out, keep going until we're deactivated.
    /// </summary>
    private void Update() {
        if (enabled) {
            // This will trigger a blink; once we blink, we know we're going to get destroyed
            if (Time.time - birthTime > lifetime - FlashingTime) {
                Icon.ActivateTimingOut();
            }
            // Starts a new FadeOut coroutine on every frame of the last timeToFade seconds; the
            // overlapping coroutines all write alpha, and the newest one wins each frame.
            if (Time.time - birthTime > lifetime - timeToFade) {
                StartCoroutine(FadeOut(timeToFade));
            }

            // DisablePowerup returns this object to its pool, so nothing after it in this frame
            // should rely on the shield still being active.
            if ((Time.time - birthTime > lifetime)) {
                DisablePowerup();
            }

            // Seconds since the last hit sound; OnTriggerEnter2D compares it against 0.15 to space
            // out sounds.
            soundDelay += Time.deltaTime;
        }
    }

    /// <summary>
    /// Initializes the charging shield.
    /// </summary>
    /// <param name="controller">Controller.</param>
    public override void Initialize(PlayerController controller) {
        base.Initialize(controller);
        this.controller = controller;
        // Must be paired with RemoveAttackCondition in DisablePowerup, or the pawn keeps the check
        // after the shield is pooled.
        this.controller.Pawn.AddAttackCondition(AttackCondition);
        birthTime = Time.time;
        // Stops any fade left over from a previous pooled use before restoring full alpha below.
        StopAllCoroutines();
        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 1f);
    }

    /// <summary>
    /// Disables the Shield.
    /// </summary>
    public override void DisablePowerup() {
        base.DisablePowerup();
        controller.ActivePowerups.Remove(eGameDatabasePowerups.powerup_shield);
        controller.Pawn.RemoveAttackCondition(AttackCondition);
        Icon.ReturnToPool();
        Pool.Return(gameObject);
    }

    #region Pooled Object Methods
    public Pool Pool {
        get { return ownerPool; }
        set { ownerPool = value; }
    }
    public void Bind(Pool pool) {
        Pool = pool;
    }
    public virtual void Reset() {
        // Reset things so we don't inherit state from the previous user.
    }
    #endregion

    /// <summary>
    /// Determines whether we can currently attack.
    /// </summary>
    /// <returns><c>true</c>, if player can attack, <c>false</c> otherwise.</returns>
    private bool AttackCondition(float damage, Vector2 direction) {
        // Attacks are allowed only when their direction lies within AngleEpsilon of straight up,
        // the one unprotected side.
        return MathUtilities.VectorsSimilar(direction, UnprotectedDirection, AngleEpsilon);
    }

    /// <summary>
    /// Fades the shield out.
    /// </summary>
    /// <returns>The out.</returns>
    /// <param name="time">Time.</param>
    private IEnumerator FadeOut(float time) {
        float totalTime = time;
        while(time > 0f) {
            // Alpha falls linearly from 1 toward 0, for example 0.25 / 0.5 gives 0.5 halfway
            // through.
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, time / totalTime);
            time -= Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Checks that we have not collided with an attacking enemy while we're protected.
    /// </summary>
    /// <param name="collider">Collision data.</param>
    private void OnTriggerEnter2D(Collider2D collider) {
        // Points from the collider toward the pawn, so a hazard directly above gives roughly (0,
        // -1).
        Vector2 direction = (Vector2)(controller.Pawn.transform.position - collider.bounds.center);
        direction.Normalize();

        // Ignore bullets coming from behind. Pardon the hack.
        if (MathUtilities.VectorsSimilar(direction, UnprotectedDirection, AngleEpsilon)) {
            return;
        }

        // If we've gotten here, time to actually check for contact.
        // Intended behavior: get character pawn.
        // ComponentInParent is a very expensive call
        CharacterPawn pawn = collider.GetComponentInParent<CharacterPawn>();
        SpikeBody sp = collider.GetComponent<SpikeBody>();



        // Detect at least all the bullet-like hazards - spikes, shootits, bullets.
        if (pawn != null && pawn.DamageReceivingScale > 0f || sp != null) {
            // Spawn a giant hit effect so that we LOOK like we're doing something. (Really, we are.)
            var firePunchEffectGO = FactoryDatabase.Instance.RequestObjectFromFactory(HitEffect, true);
            var firePunchEffect = firePunchEffectGO.GetComponent<Effect>();
            firePunchEffect.transform.position = collider.bounds.center;
            firePunchEffect.Play();

            // There's some stacking interference when the player gets struck by a bunch of things.
            if(soundDelay > 0.15f) {
                hitSound.Play(eSoundTypes.Attack);                
                soundDelay = 0f;
            }

            // Attack the thing we've collided with.
            var damageData = new DamageData {
                Damage = 1000f, // 1000 damage - that's a lot of damage.
                Direction = Vector2.right,
                DamageType = eDamageType.Projectile,
                Velocity = new Vector2(controller.Pawn.Velocity.x, 0f),
                ID = 0
            };
            if (pawn != null)
                pawn.ApplyDamage(damageData, true);
        }
    }

}
