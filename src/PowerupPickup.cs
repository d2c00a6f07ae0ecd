/*
 * Shared base for powerup pickups. Activate and Deactivate switch between a collectable look and a
 * greyscale, non-colliding one. Collecting records the powerup type on the player's controller, so
 * the same type cannot be picked up again while it is active. Until it succeeds, each frame
 * stretches the trigger collider vertically from the ground below to any surface above. Static
 * callbacks announce activations and pickups to any listener.
 */
using UnityEngine;
using System;

public abstract class PowerupPickup : Pickup
{
    [SerializeField]
    Material grayscaleMaterial;
    /// <summary>
    /// Material the renderer started with, captured in Awake so that Activate can restore it after
    /// the greyscale swap.
    /// </summary>
    Material defaultMaterial;

    [SerializeField]
    BoxCollider2D pickupCollider;
    [SerializeField]
    SpriteRenderer spriteRenderer;
    [SerializeField]
    SpriteRenderer sparkleRenderer;
    [SerializeField]
    protected Sprite powerupIcon;

    private static Action onPowerupSpawnEvent = null;
    private static PickupDelegate<PowerupPickup> onPowerupPickup;

    /// <summary>
    /// Stays false until a downward ray finds ground, so Update keeps retrying.
    /// </summary>
    private bool colliderFitToGround = false;

    #region Properties

    public abstract eGameDatabasePowerups PowerupType
    {
        get; 
    }

    public static Action OnPowerupSpawnEvent
    {
        get { return onPowerupSpawnEvent; }
        set { onPowerupSpawnEvent = value; }
    }
    
    public static PickupDelegate<PowerupPickup> OnPowerupPickup
    {
        get { return onPowerupPickup; }
        set { onPowerupPickup = value; }
    }

    #endregion

    #region MonoBehaviours

    protected override void Awake()
    {
        base.Awake();
        colliderFitToGround = false;
        defaultMaterial = spriteRenderer.material;
    }

    protected override void Update()
    {
        base.Update();

        if (!colliderFitToGround)
        {
            FitColliderToGround();
        }
    }

    #endregion

    public virtual void Activate()
    {
        // Re-enables collection, undoes the gray look of Deactivate and forces a refit, because
        // the pickup may have been moved since its last fit.
        pickupCollider.enabled = true;
        spriteRenderer.material = defaultMaterial;
        sparkleRenderer.enabled = true;
        colliderFitToGround = false;

        if (onPowerupSpawnEvent != null)
            onPowerupSpawnEvent();
    }

    public virtual void Deactivate()
    {
        pickupCollider.enabled = false;
        spriteRenderer.material = grayscaleMaterial;
        sparkleRenderer.enabled = false;
    }

    protected override bool OnControllerOverlap(PlayerController controller)
    {
        // A type that is already active returns false, so Pickup neither raises OnPickup nor
        // removes this object.
        if (controller.ActivePowerups.Contains(PowerupType))
        {
            return false;
        }
        controller.ActivePowerups.Add(PowerupType);
        controller.Pawn.SoundEffects.Play(eSoundTypes.PickupPowerupVO);
        
        if (OnPowerupPickup != null)
        {
            OnPowerupPickup(this);
        }
        return true;
    }

    #region Ground handling

    void FitColliderToGround()
    {
        // find ground
        RaycastHit2D downHit2d = Physics2D.Raycast(transform.position, Vector2.down, 10, LayerMask.GetMask("Default"));
        RaycastHit2D upHit2d = Physics2D.Raycast(transform.position, Vector2.up, 10, LayerMask.GetMask("Default"));

        // exit if no ground found
        if (downHit2d.collider == null)
        {
            // No ground within 10 units on the Default layer: the flag stays false and the fit is
            // retried next frame.
            return;
        }

        colliderFitToGround = true;

        float downDistance = downHit2d.distance;
        // If there is no ceiling within 10 units, 5 is used as the upward extent.
        float upDistance = upHit2d.collider != null ? upHit2d.distance : 5.0f;
        float newSize = downDistance + upDistance;
        // Example: ground 2 below and a ceiling 3 above give size 5 and offset 0.5, so the box
        // spans from 2 below to 3 above the pickup.
        float offset = -(newSize * 0.5f - upDistance);

        // set new boundaries
        pickupCollider.size = new Vector2(pickupCollider.size.x, newSize);
        pickupCollider.offset = new Vector2(pickupCollider.offset.x, offset);
    }
    #endregion
}
