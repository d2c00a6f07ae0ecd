using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// HUD icon that appears at the player's head, glides toward its own slot, and pulses while its
/// powerup is timing out.
/// </summary>
public class PowerupIcon : MonoBehaviour, IPoolable {
    [SerializeField]
    private Image icon;
    [SerializeField]
    private float timingOutPulseFrequency = 0.5f;
    private float currentPulseSpeed;
    private float currentTime;
    [SerializeField]
    private Vector3 positionOffset = Vector3.up;
    [SerializeField]
    private float interpolationSpeed = 1f;
    [SerializeField]
    private float delay = 1f;
    private float interpolationTime;

    private Transform positionTarget;
    private bool pulse;
    private Vector3 previousPosition = Vector3.zero;
    private Pool pool;
    private PlayerHeadFollower headFollower;
    private Material materialCopy;

    /// <summary>
    /// Pool for deactivating the powerup icon after use.
    /// </summary>
    public Pool Pool {
        get { return pool; }
        set { pool = value; }
    }
    /// <summary>
    /// Binds the powerup to a pool for activation/deactivation.
    /// </summary>
    /// <param name="pool">The Pool.</param>
    public void Bind(Pool pool) {
        Pool = pool;
    }
    /// <summary>
    /// Resets the powerup after return.
    /// </summary>
    public void Reset() { }

    /// <summary>
    /// Returns the icon to object pool
    /// </summary>
    public void ReturnToPool() {
        // Returns to the pool before deregistering; the null check covers a controller that was
        // destroyed when leaving the scene.
        Pool.Return(gameObject);
        // PowerupIconController could be destroyed if we leave the scene
        if(PowerupIconController.Instance != null) {
            PowerupIconController.Instance.Remove(transform);
        }
    }

    /// <summary>
    /// Begins the effect.
    /// </summary>
    public void ActivateTimingOut() {
            currentPulseSpeed = timingOutPulseFrequency;
            pulse = true;
    }

    /// <summary>
    /// Resets the position. (Useful for waypointing back to hud position.)
    /// </summary>
    public void ResetPosition() {
        icon.transform.position = previousPosition;
    }

    /// <summary>
    /// Initialize the specified iconSprite.
    /// </summary>
    /// <param name="iconSprite">Icon sprite.</param>
    public void Initialize(Sprite iconSprite, PlayerHeadFollower headFollower) {
        icon.sprite = iconSprite;
        currentTime = 0f;
        interpolationTime = 0f;
        pulse = false;

        // Copies the material once per icon so that changes to one icon's material do not affect
        // the others; a reused icon keeps its copy.
        if (materialCopy == null)
        {
            materialCopy = Instantiate(icon.material);
            icon.material = materialCopy;
        }
        icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, 1f);
        // A negative start delays the glide: for delay seconds, interpolation stays clamped at 0.
        interpolationTime = -delay;
        this.headFollower = headFollower;
        positionTarget = headFollower.RequestTarget();
        icon.transform.position = positionTarget.position;
        // Hidden until the first LateUpdate places it, so it never shows for a frame at a stale
        // position.
        icon.enabled = false;
    }

    private void Update() {
        if (pulse) {
            currentTime += Time.deltaTime;
            float pulsing = MathUtilities.SineWave(currentPulseSpeed, currentTime);
            icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, pulsing);
        }
    }

    private void LateUpdate() {
        // Starts from last frame's position, so any outside movement of the icon is undone.
        ResetPosition();
        icon.enabled = true;
        interpolationTime += Time.deltaTime;
        float interpolation = Mathf.Clamp01(interpolationTime / interpolationSpeed);
        if (interpolationTime < interpolationSpeed) {
            Vector3 position = Vector3.Lerp(positionTarget.position, transform.position, interpolation);
            icon.transform.position = position;
        }
        else {
            if (positionTarget != null) {
                // Once the glide finishes, the head target is handed back to the follower for
                // reuse.
                headFollower.ReturnTarget(positionTarget);
                positionTarget = null;
            }
            // From here interpolation is 1, so the icon sits on its slot.
            icon.transform.position = Vector3.Lerp(icon.transform.position, transform.position, interpolation);
        }

        previousPosition = icon.transform.position;
    }
}
