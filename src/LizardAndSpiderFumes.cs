using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Powerup that slows game time and moves the Master mixer to the "SlowedDown" snapshot.
/// </summary>
public class LizardAndSpiderFumes : Powerup, IPoolable {
    private const string PitchShiftKey = "SlowedDown";
    private float lifetime = 2f;
    private float timeScale = 0.5f;
    private float birthTime;
    private PlayerController controller;
    private Vector3 startingPosition;
    private Vector3 startingScale;
    private float interpolationTime = 0.25f;
    private float interpolation;

    // Pooled Object Fields
    private Pool ownerPool;

    /// <summary>
    /// The time scale.
    /// </summary>
    public float TimeScale {
        get { return timeScale; }
        set { timeScale = value; }
    }

    /// <summary>
    /// Lifetime of the powerup.
    /// </summary>
    public float Lifetime {
        get { return lifetime; }
        set { lifetime = value; }
    }

    /// <summary>
    /// Check for deactivation, change speed, and blink if necessary.
    /// </summary>
    private void Update() {
        if (enabled) {
            // This will trigger a blink; once we blink, we know we're going to get destroyed
            if ((Time.time - birthTime > lifetime - FlashingTime)) {
                Icon.ActivateTimingOut();
            }

            // Should we be deactivated?
            // Set up a smooth transition between our true time scale and Time.timeScale.
            if ((Time.time - birthTime > lifetime)) {
                // After the lifetime ends, the time scale climbs back at half of deltaTime per
                // frame; deltaTime is already scaled, so the climb speeds up as time returns to
                // normal.
                Time.timeScale = Mathf.Clamp01(Time.timeScale + Time.deltaTime / 2f);

                // Clamp01 reaches exactly 1, so this equality does trigger once the ramp finishes.
                if(Time.timeScale == 1f) {
                    DisablePowerup();
                }

            }

            CrouchScale();
        }
    }

    /// <summary>
    /// Sets the time scale.
    /// </summary>
    /// <param name="controller">Controller.</param>
    public override void Initialize(PlayerController controller) {
        base.Initialize(controller);
        Time.timeScale = TimeScale;
        birthTime = Time.time;
        this.controller = controller;
        startingPosition = transform.localPosition;
        startingScale = transform.localScale;

        var g = SoundGroupDatabase.Instance.GetSoundGroup(eSoundGroup.Master);
        // Uses unscaled time so the mixer transition is not slowed by the reduced time scale.
        g.MixerGroup.audioMixer.updateMode = AudioMixerUpdateMode.UnscaledTime;
        // The snapshot change is put off by one frame through TransitionToSnapshot.
        StartCoroutine(TransitionToSnapshot(g.MixerGroup.audioMixer.FindSnapshot(PitchShiftKey), 0.5f));
    }

    /// <summary>
    /// Disables the powerup.
    /// </summary>
    public override void DisablePowerup() {
        base.DisablePowerup();
        // Leaves a time scale of 0 alone, so disabling during a full pause does not unpause the
        // game.
        Time.timeScale = Time.timeScale == 0f ? 0f : 1f;
        var g = SoundGroupDatabase.Instance.GetSoundGroup(eSoundGroup.Master);
        g.MixerGroup.audioMixer.updateMode = AudioMixerUpdateMode.Normal;
        g.MixerGroup.audioMixer.FindSnapshot("Default").TransitionTo(0.5f);
        controller.ActivePowerups.Remove(eGameDatabasePowerups.powerup_fumes);
        Icon.ReturnToPool();
        Pool.Return(gameObject);
    }

    /// <summary>
    /// Scale the fumes with the player while sliding.
    /// </summary>
    private void CrouchScale() {
        if (controller.Pawn.IsSliding) {
            interpolation = Mathf.Clamp(interpolation + Time.deltaTime, 0, interpolationTime);
        }
        else {
            interpolation = Mathf.Clamp(interpolation - Time.deltaTime, 0, interpolationTime);
        }
        // At full slide the scale is shortened by 0.5 on Y and lowered by 0.25, over
        // interpolationTime seconds.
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
    }
    #endregion

    private IEnumerator TransitionToSnapshot(AudioMixerSnapshot snapshot, float speed) {
        yield return null;
        snapshot.TransitionTo(speed);
    }
}
