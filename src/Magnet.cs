using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Magnet powerup that pulls coins inside its trigger toward itself, and keeps running after its
/// lifetime until every caught coin has been collected.
/// </summary>
[RequireComponent(typeof(CircleCollider2D))]
public class Magnet : Powerup, IPoolable {
    private float birthTime;
    [SerializeField]
    private float magnetLifetime = 2f;
    private const int DefaultCoinCount = 30;
    [SerializeField]
    private float pullSpeed = 100f;
    [SerializeField]
    private float radius = 1f;
    private bool shouldReturnToPool;
    private List<CoinPickup> coinTargets = new List<CoinPickup>();
    private PlayerController controller;
    private Vector3 startingPosition;
    private Vector3 startingScale;
    private float interpolationTime = 0.25f;
    private float interpolation;

    // Pooled Object Fields
    private Pool ownerPool;

    /// <summary>
    /// On awake, set the coin targets capacity.
    /// </summary>
    private void Awake() {
        // Sets room for 30 coins up front, so typical use does not grow the list.
        coinTargets.Capacity = DefaultCoinCount;
    }

    /// <summary>
    /// On update, pull coins to us and check if we're scheduled to destroy.
    /// </summary>
    private void Update() {
        if (enabled) {
            for (int i = 0; i < coinTargets.Count; i++) {
                var targetTransform = coinTargets[i].transform;
                Vector2 direction = (Vector2)(transform.position - targetTransform.position).normalized;
                // Moves each coin at a fixed pullSpeed per second toward the magnet's centre; at
                // 100 units/s a coin can overshoot and jitter around the centre if it is never
                // picked up.
                targetTransform.position += MathUtilities.ToVector3(direction * pullSpeed * Time.deltaTime);
            }

            // Disables only once expired and empty; a caught coin that is never picked up keeps
            // the magnet alive.
            if (coinTargets.Count == 0 && shouldReturnToPool) {
                DisablePowerup();
                return;
            }
            // This will trigger a blink; once we blink, we know we're going to get destroyed
            if ((Time.time - birthTime > magnetLifetime - FlashingTime)) {
                Icon.ActivateTimingOut();
            }

            if ((Time.time - birthTime > magnetLifetime)) {
                shouldReturnToPool = true;
            }

            CrouchScale();
        }
    }

    /// <summary>
    /// Keep track of add new coins.
    /// </summary>
    /// <param name="collider">Collider.</param>
    private void OnTriggerEnter2D(Collider2D collider) {
        // shouldReturnToPool is set after the lifetime of the magnetism effect depletes, but continues
        // to process the list of active coins until all coins are released. shouldReturnToPool does not
        // take into account newly adjacent coins.
        if (shouldReturnToPool) {
            return;
        }

        CoinPickup coin = collider.GetComponent<CoinPickup>();
        if (coin != null && !coinTargets.Contains(coin)) {
            coin.OnCoinPickup += OnCoinPickup;
            // A static body stops physics from fighting the pull, since coin positions are set
            // directly.
            coin.PickupRigidbody.bodyType = RigidbodyType2D.Static;
            coinTargets.Add(coin);
        }

    }

    /// <summary>
    /// Initializes the magnet on-spawn.
    /// </summary>
    /// <param name="controller">Controller.</param>
    public override void Initialize(PlayerController controller) {
        base.Initialize(controller);
        birthTime = Time.time;
        this.controller = controller;
        startingPosition = transform.localPosition;
        startingScale = transform.localScale;
    }

    /// <summary>
    /// Disables the magnet.
    /// </summary>
    public override void DisablePowerup() {
        base.DisablePowerup();
        controller.ActivePowerups.Remove(eGameDatabasePowerups.powerup_magnet);
        Icon.ReturnToPool();
        Pool.Return(gameObject);
    }

    /// <summary>
    /// Release the inactive coin from the magnet effect.
    /// </summary>
    /// <param name="coin">Coin.</param>
    private void OnCoinPickup(CoinPickup coin) {
        coin.OnCoinPickup -= OnCoinPickup;
        coinTargets.Remove(coin);
    }

    /// <summary>
    /// Scale the magnet with the player while sliding.
    /// </summary>
    private void CrouchScale() {
        if (controller.Pawn.IsSliding) {
            interpolation = Mathf.Clamp(interpolation + Time.deltaTime, 0, interpolationTime);
        }
        else {
            interpolation = Mathf.Clamp(interpolation - Time.deltaTime, 0, interpolationTime);
        }
        transform.localScale = Vector3.Lerp(startingScale, startingScale + Vector3.down * 0.5f, interpolation / interpolationTime);
        transform.localPosition = Vector3.Lerp(startingPosition, startingPosition + Vector3.down * 0.25f, interpolation / interpolationTime);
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
        shouldReturnToPool = false;
        // A magnet pooled mid-slide would start its next use squashed.
        interpolation = 0f;
    }
    #endregion
}
