/*
 * Projectile that Launch pushes off with one impulse of direction times speed and that ends itself
 * after its lifetime or on a trigger hit. Hitting an ignored layer only ends it; hitting a living
 * CharacterPawn in the collider's parents applies damage first. Ending it returns the object to
 * its pool, plays a sound and optionally spawns a hit effect.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class SimpleProjectile : MonoBehaviour, IPoolable
{
    Pool ownerPool;

    [SerializeField]
    Rigidbody2D rigidBody;

    [SerializeField]
    float speed = 100.0f, lifetime = 10.0f, damage = 10.0f;

    Vector2 direction = Vector2.zero;

    [SerializeField]
    private SingleUnityLayer[] ignoreDamageLayers;
    int ignoreDamageMask = 0;

    [SerializeField]
    private float spawnOffset = 0.5f;

    [SerializeField]
    private bool spawnEffect = true;

    private float birthTime;

    [SerializeField]
    [StringAsEnum(typeof(eFactoryObjects))]
    private string hitEffect = eFactoryObjects.BulletHitEffect.ToString();
    public eFactoryObjects HitEffect
    {
        get
        {
            return (eFactoryObjects)System.Enum.Parse(typeof(eFactoryObjects), hitEffect);
        }
    }

    public Vector2 Direction
    {
        get
        {
            return direction;
        }
    }

    [SerializeField]
    private SoundPlayer soundPlayer;

    void Awake()
    {
        foreach(SingleUnityLayer layer in ignoreDamageLayers)
        {
            ignoreDamageMask |= layer.Mask;
        }
    }

    void Update()
    {
        if(Time.time - birthTime > lifetime)
            KillProjectile();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Shifting 1 by the layer index gives that layer's bit; e.g. layer 8 gives 256, which is
        // nonzero here only if a listed layer set that bit.
        bool shouldIgnoreCollision = (1 << other.gameObject.layer & ignoreDamageMask) != 0;

        if (shouldIgnoreCollision)
        {
            KillProjectile();
        }
        else
        {
            // Colliders that are neither on an ignored layer nor part of a living pawn leave the
            // projectile flying.
            CharacterPawn pawn = other.GetComponentInParent<CharacterPawn>();
            if (pawn != null && !pawn.IsDead)
            {
                // The damage direction points from the projectile to the hit collider's transform,
                // not along the flight direction.
                Vector2 projectileDirection = (other.transform.position - transform.position);
                projectileDirection.Normalize();

                DamageData data = new DamageData()
                {
                    Damage = damage,
                    Direction = projectileDirection,
                    DamageType = eDamageType.Projectile,
                    Velocity = Vector2.zero,
                    ID = 0
                };

                pawn.ApplyDamage(data, true);
                KillProjectile();
            }
        }
    }

    public Pool Pool
    {
        get
        {
            return ownerPool;
        }
        set
        {
            ownerPool = value;
        }
    }

    #region IPoolable implementation

    public void Bind(Pool pool)
    {
        this.Pool = pool;
    }

    public void Reset()
    {
        this.direction = Vector2.zero;
    }
    #endregion

    public void Launch(Vector2 direction)
    {
        this.direction = direction;

        rigidBody.AddForce(this.direction * speed, ForceMode2D.Impulse);

        // Lifetime is counted from this call, since birthTime is set only here.
        birthTime = Time.time;
    }

    void KillProjectile()
    {
        this.Pool.Return(this.gameObject);
        soundPlayer.Play(eSoundTypes.Attack);

        if(spawnEffect)
        {
            GameObject hitEffect = FactoryDatabase.Instance.RequestObjectFromFactory(HitEffect, true);
            Effect effect = hitEffect.GetComponent<Effect>();
            // The effect is placed spawnOffset units along the object's local right axis from its
            // position.
            effect.transform.position = this.transform.position + this.transform.right * spawnOffset;
            effect.Play();
        }
    }
}
