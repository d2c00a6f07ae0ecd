using System.Collections;
using UnityEngine;

/// <summary>
/// Powerup that swaps the attack for bursts of thrown darts until its dart budget runs out.
/// </summary>
public class DartGlove : Powerup, IPoolable {
    private PlayerController controller;
    private eFactoryObjects dartType = eFactoryObjects.KidDart;
    private float spawnDistance = 1f;
    private float spawnHeight = 0.3f;
    private BurstConfig burstData;
    private int dartCount = 4;
    private float throwDelay = 0.5f;
    private Spine.Skin savedSkin;

    // Endless tokens - by default, disallow timing out due to hitting the dart count limit.
    private bool timingOut;

    private const int LOW_DART_AMOUNT = 6;


    /// <summary>
    /// The type of dart to throw.
    /// </summary>
    public eFactoryObjects DartType {
        get { return dartType; }
        set { dartType = value; }
    }

    /// <summary>
    /// Sets the spawn distance.
    /// </summary>
    public float SpawnDistance {
        set { spawnDistance = value; }
    }

    /// <summary>
    /// The height to spawn darts at.
    /// </summary>
    public float SpawnHeight {
        set { spawnHeight = value; }
    }

    /// <summary>
    /// The number of darts to throw.
    /// </summary>
    public int DartCount {
        set { dartCount = value; }
    }

    /// <summary>
    /// Delay between throwing darts.
    /// </summary>
    public float ThrowDelay {
        set { throwDelay = value; }
    }

    /// <summary>
    /// The configuration for throwing bursts of dart.
    /// </summary>
    public BurstConfig BurstData {
        set { burstData = value; }
    }

    #region Pooled Object Methods
    private Pool ownerPool;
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
	/// Initializes the dart gun.
	/// </summary>
	/// <param name="controller">Controller.</param>
	public override void Initialize(PlayerController controller) {
        base.Initialize(controller);
        this.controller = controller;
        this.controller.OnAttack += OnAttack;
        // Any player damage cancels pending Invoke calls on this object; the dart throws use
        // coroutines, so they are not affected.
        PlayerController.OnDamageEvent += CancelInvoke;
        timingOut = false;
        var pawn = this.controller.Pawn as AnimatedCharacterPawn;
        // The skin that was on before is saved here and put back in DisablePowerup.
        pawn.Skinner.AddSkin(eSkinnerSkinType.TranquilizerGloves, out savedSkin);
        pawn.ApplySkin();
    }

    /// <summary>
    /// Disables the DartGlove
    /// </summary>
    public override void DisablePowerup() {
        base.DisablePowerup();
        controller.ActivePowerups.Remove(eGameDatabasePowerups.powerup_tranquilizer);
        controller.OnAttack -= OnAttack;
        PlayerController.OnDamageEvent -= CancelInvoke;

        var pawn = this.controller.Pawn as AnimatedCharacterPawn;
        pawn.RemoveSkin(eSkinnerSkinType.TranquilizerGloves);
        pawn.Skinner.RestoreSkin(savedSkin);
        pawn.ApplySkin();
        savedSkin = null;

        Icon.ReturnToPool();
        Pool.Return(gameObject);
    }

    /// <summary>
    /// On Attack callback
    /// </summary>
    private void OnAttack(int attackCount) {
        if (enabled) {
            // Stop sending ghost events on multiple bursts
            if (attackCount > 1) {
                return;
            }

            // dartCount is never reset on reuse, so a pooled glove keeps its leftover count unless
            // DartCount is set again.
            dartCount -= burstData.burstSize;

            // Start flipping the sprite when looking low on darts.
            if (dartCount <= LOW_DART_AMOUNT && !timingOut) {
                Icon.ActivateTimingOut();
                timingOut = true;
            }

            // Calculate part of our offset for the upcoming darts
            float step = burstData.burstRange / burstData.burstSize;


            // Burst them out based on things.
            for (int i = 0; i < burstData.burstSize; i++) {
                // Figure out how much of our angular offset we want to use
                float offsetPercentage = step * i + step * 0.5f - burstData.burstRange * 0.5f;
                float baseAngle = controller.Pawn.AttackAngle;
                float finalAngle = baseAngle + offsetPercentage;

                // Create our dart direction
                var dartDir = new Vector2(Mathf.Cos(finalAngle * Mathf.Deg2Rad), Mathf.Sin(finalAngle * Mathf.Deg2Rad));
                
                // Start the coroutine for throwing a dart
                controller.StartCoroutine(ThrowDart(dartDir, finalAngle, throwDelay));
            }

            // If we've fired off all of our darts, turn off this powerup.
            if (dartCount <= 0) {
                // The darts are thrown by the controller's coroutines, so pooling this glove does
                // not stop the last burst.
                DisablePowerup();
            }
        }
    }

    /// <summary>
    /// Throw a dart after a :delay: seconds in the given :direction:
    /// </summary>
    /// <returns>Coroutine.</returns>
    private IEnumerator ThrowDart(Vector2 direction, float angle, float delay) {
        // Small delays to make delays happier
        yield return new WaitForSeconds(delay);

        var rotation = Quaternion.Euler(0f, 0f, angle);
        // The spawn point sits spawnDistance along the throw direction and spawnHeight above the
        // attack position.
        GameObject projectileGO = FactoryDatabase.Instance.RequestObjectFromFactory(dartType, MathUtilities.ToVector3(controller.Pawn.AttackPosition) + rotation * Vector3.right * spawnDistance + Vector3.up * spawnHeight, rotation, true);
        SimpleProjectile projectile = projectileGO.GetComponent<SimpleProjectile>();
        projectile.Launch(direction);
    }

}
