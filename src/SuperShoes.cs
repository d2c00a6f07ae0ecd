using UnityEngine;

/// <summary>
/// The super-shoes boost, worn on the pawn for Lifetime seconds. Its icon flashes for the last
/// FlashingTime seconds; then the powerup disables itself and goes back to its pool.
/// </summary>
public class SuperShoes : Powerup, IPoolable
{
    #region Fields

    private float lifetime = 2f;

    private float birthTime;

    private PlayerController controller;

    private Pool ownerPool;

    #endregion

    #region Properties

    /// <summary>
    /// Lifetime of the powerup in seconds; set by the pickup before Initialize.
    /// </summary>
    public float Lifetime
    {
        get { return lifetime; }
        set { lifetime = value; }
    }

    public Pool Pool
    {
        get { return ownerPool; }
        set { ownerPool = value; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Flashes the icon near the end of the lifetime and disables the powerup when it is over.
    /// </summary>
    private void Update()
    {
        if (Time.time - birthTime > lifetime - FlashingTime)
        {
            Icon.ActivateTimingOut();
        }

        if (Time.time - birthTime > lifetime)
        {
            DisablePowerup();
        }
    }

    /// <summary>
    /// Starts the lifetime.
    /// </summary>
    /// <param name="controller">Controller.</param>
    public override void Initialize(PlayerController controller)
    {
        base.Initialize(controller);
        birthTime = Time.time;
        this.controller = controller;
    }

    /// <summary>
    /// Frees the powerup slot, so the player can pick up shoes again, and returns icon and shoes to
    /// their pools.
    /// </summary>
    public override void DisablePowerup()
    {
        base.DisablePowerup();
        controller.ActivePowerups.Remove(eGameDatabasePowerups.powerup_supershoes);
        Icon.ReturnToPool();
        Pool.Return(gameObject);
    }

    public void Bind(Pool pool)
    {
        Pool = pool;
    }

    public void Reset()
    {
    }

    #endregion
}
