/*
 * Coin pickup. On player contact it raises a per-instance callback, then a static one shared by
 * all coins, and always reports success so Pickup removes it. Reset puts its physics back into a
 * static, upright state.
 */
using UnityEngine;

public class CoinPickup : Pickup
{
    /// <summary>
    /// Static, so a single subscriber hears every coin, unlike the per-instance onPickup below.
    /// </summary>
    static PickupDelegate<CoinPickup> coinPickupEvent;

    #region Inspector Properties
    [SerializeField] Rigidbody2D pickupRigidbody;
    [SerializeField] Collider2D pickupCollider;
    #endregion

    #region Properties
    public static PickupDelegate<CoinPickup> OnCoinPickupEvent
    {
        get { return coinPickupEvent; }
        set { coinPickupEvent = value; }
    }

    PickupDelegate<CoinPickup> onPickup;
    public PickupDelegate<CoinPickup> OnCoinPickup
    {
        get { return onPickup; }
        set { onPickup = value; }
    }

    public Rigidbody2D PickupRigidbody
    {
        get { return pickupRigidbody; }
    }

    public Collider2D PickupCollider
    {
        get { return pickupCollider; }
    }
    #endregion

    public override void Reset()
    {
        base.Reset();

        // Undoes any dynamic body, changed gravity, disabled collider or rotation left over from
        // earlier use.
        pickupRigidbody.bodyType = RigidbodyType2D.Static;
        pickupRigidbody.gravityScale = 1.0f;
        pickupCollider.enabled = true;
        transform.rotation = Quaternion.identity;
    }

    protected override bool OnControllerOverlap(PlayerController controller)
    {
        OnPawnDisableRespawn();

        if (OnCoinPickup != null)
        {
            OnCoinPickup(this);
        }

        if (OnCoinPickupEvent != null)
        {
            OnCoinPickupEvent(this);
        }

        // Always true, so unlike a powerup, a coin is never left in place after contact.
        return true;
    }
}
