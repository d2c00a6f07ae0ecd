using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows boss health with two sliders. healthBar tracks current health. oldHealthSlide trails
/// behind and catches up once health has been unchanged for timeForHealthToDecay.
/// </summary>
public class BossHUD : MonoBehaviour
{
    #region Inspector Fields

    /// <summary>
    /// The actual amount of health.
    /// </summary>
    [SerializeField]
    private Slider healthBar;
    /// <summary>
    /// The delta of the healthbar.
    /// </summary>
    [SerializeField]
    private Slider oldHealthSlide;

    [SerializeField]
    private RevisedBossNode boss;

    [SerializeField]
    private Image bossFace;

    [SerializeField]
    private Sprite defaultFace;

    [SerializeField]
    private Sprite distressedFace;

    /// <summary>
    /// The percentage of health that is required for the boss to be distressed.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f)]
    private float percentToDistress = 0.25f;

    /// <summary>
    /// The animation to play when entering the boss battle.
    /// </summary>
    [SerializeField]
    private AnimationClip introAnimation;

    [SerializeField]
    private Animation hudAnimator;

    [SerializeField]
    private Animator animator;

    /// <summary>
    /// The speed at which to interpolate between health values.
    /// </summary>
    [SerializeField]
    private float interpolationSpeed = 2.0f;

    /// <summary>
    /// The amount of time before the health delta decays.
    /// </summary>
    [SerializeField]
    private float timeForHealthToDecay = 1.0f;

    #endregion

    #region Private Fields

    private bool introPlayed;
    private float currentHealthDelta;
    private float timeSinceHealthLastChanged;
    private float previousFrameHealth;
    private float currentInterpolation;
    private float healthBeforeInterpolation;

    #endregion

    #region Unity Functions

    private void OnEnable()
    {
        // Both bars start empty and hidden until the battle begins, when the intro plays again.
        // Health is seeded so the first frame does not count as a change.
        introPlayed = false;
        healthBar.normalizedValue = 0;
        oldHealthSlide.normalizedValue = 0.0f;
        healthBar.gameObject.SetActive(false);
        timeSinceHealthLastChanged = Time.time;
        previousFrameHealth = boss.Health;

        // These are static events, so each one must be removed in OnDisable.
        RevisedBossNode.OnDeathEvent += PlayExitAnimation;
        GameMode.OnPause += PlayExitAnimation;
        GameMode.OnResume += PlayEntryAnimation;
        GameMode.OnGameFail += PlayExitAnimation;
    }

    private void OnDisable()
    {
        RevisedBossNode.OnDeathEvent -= PlayExitAnimation;
        GameMode.OnPause -= PlayExitAnimation;
        GameMode.OnResume -= PlayEntryAnimation;
        GameMode.OnGameFail -= PlayExitAnimation;
    }

    private void Update()
    {
        if (boss.BattleHasBegun)
        {
            if (boss.Health != previousFrameHealth)
            {
                previousFrameHealth = boss.Health;
                timeSinceHealthLastChanged = Time.time;
            }

            if (!introPlayed)
            {
                healthBar.gameObject.SetActive(true);
                introPlayed = true;
                hudAnimator.Play(introAnimation.name);
            }

            // This is true once hudAnimator has stopped, so the bars only update after the intro
            // finishes.
            bool isPlayingAnimation = !hudAnimator.isPlaying;
            if (introPlayed && isPlayingAnimation)
            {
                float healthValue = Mathf.Clamp01(boss.Health / boss.MaxHealth);

                // The trail starts moving after health has been idle past the decay time. It also
                // moves when health rises above the bar, and then both bars animate up together.
                bool shouldInterpolate = (Time.time - timeSinceHealthLastChanged > timeForHealthToDecay);
                bool willDecayHealth = healthBar.normalizedValue < healthValue;
                if (shouldInterpolate || willDecayHealth)
                {
                    currentInterpolation += Time.deltaTime;
                    // interpolationSpeed acts as a duration. With 2, the trail takes 2 seconds to
                    // travel from its start value to the health value.
                    currentHealthDelta = Mathf.Lerp(healthBeforeInterpolation, healthValue, Mathf.Clamp01(currentInterpolation / interpolationSpeed));
                    oldHealthSlide.normalizedValue = currentHealthDelta;
                }
                else
                {
                    // While waiting, the trail's start value is remembered and the timer restarts.
                    healthBeforeInterpolation = oldHealthSlide.normalizedValue;
                    currentInterpolation = 0;
                }

                if (willDecayHealth)
                {
                    healthBar.normalizedValue = currentHealthDelta;
                }
                else
                {
                    healthBar.normalizedValue = healthValue;
                }

                // The boss is distressed at or below the fraction. For example, 0.25 with 100 max
                // health means 25 health or less.
                if (healthValue <= percentToDistress)
                {
                    bossFace.sprite = distressedFace;
                }
                else
                {
                    bossFace.sprite = defaultFace;
                }
            }

            previousFrameHealth = boss.Health;
        }
    }

    #endregion

    #region Private Functions

    private void PlayExitAnimation()
    {
        animator.SetBool("isHUDActivating", false);
    }

    private void PlayEntryAnimation()
    {
        animator.SetBool("isHUDActivating", true);
    }

    #endregion
}
