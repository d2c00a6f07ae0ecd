/*
 * Drives the in-game HUD: each frame it copies the active game mode's coin count and remaining
 * time into text fields, turns the pause button off while the state machine is paused, and tints
 * the timer toward a warning color once time runs low. Static game events drive the rest: damage
 * starts a coin-text flicker, pause and resume toggle an animator bool for the exit and entry
 * transitions, and a lock, a boss death or a failure sets a game-over flag. Initialize hands the
 * controller on to the head follower, which cannot track the player until it runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerHUD : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private Text timerText = null;
    [SerializeField]
    private Text coinText = null;
    [SerializeField]
    private Button pauseButton = null;

    [Header("Animations")]
    [SerializeField]    
    private Animator animator = null;
    [SerializeField]
    private eAnimationType animationType = eAnimationType.AnimationCurve;
    [SerializeField]
    private AnimationCurve animationCurve = null;
    [SerializeField]
    private PlayerHeadFollower headFollower = null;

    [Header("Coin Loss")]
    [SerializeField]
    private float flickerFrequency = 0.3f;
    [SerializeField]
    private float flickerDuration = 1.0f;

    [Header("Pulsating")]
    [SerializeField]
    private float timeToStartPulsating = 30;
    [SerializeField]
    private float animationSpeed = 1.0f;
    [SerializeField]
    private Color pulsatingColor = Color.red;
    /// <summary>
    /// Overwritten in Awake by the timer text's own color, so pulsing blends from, and restores,
    /// whatever color the text was authored with.
    /// </summary>
    private Color baseColor = Color.blue;

    /// <summary>
    /// Time of the last damage hit; the flicker runs while fewer than flickerDuration seconds have
    /// passed since then.
    /// </summary>
    float flickerStartTime;
    /// <summary>
    /// Time of the last visibility toggle during a flicker, compared against flickerFrequency.
    /// </summary>
    float flickerTimer = 0.0f;
    PlayerController playerController;

    public PlayerHeadFollower HeadFollower { get { return headFollower; } }
    public PlayerController PlayerController { get { return playerController; } set { playerController = value; } }

    private void Awake()
    {
        // Setting the base color value
        baseColor = timerText.color;
    }

    /// <summary>
    /// Handlers are attached here and removed in OnDisable in matching pairs, so a disabled HUD
    /// stops reacting; float.MinValue makes the time since the last hit enormous, so no flicker
    /// runs until damage arrives.
    /// </summary>
    private void OnEnable()
    {
        // Event Subscribing
        PlayerController.OnDamageEvent += PlayerDamaged;
        TimePortal.OnPlayerLock += OnGameOver;
        RevisedBossNode.OnDeathEvent += OnGameOver;

        // Pausing and resuming
        GameMode.OnPause += PlayExitAnimation;
        GameMode.OnResume += PlayEntryAnimation;
        GameMode.OnGameFail += OnGameOver;

        // Init things
        flickerStartTime = float.MinValue;
    }
    private void OnDisable()
    {
        // Event UnSubscribing
        PlayerController.OnDamageEvent -= PlayerDamaged;
        TimePortal.OnPlayerLock -= OnGameOver;
        RevisedBossNode.OnDeathEvent -= OnGameOver;

        // Pausing and resuming
        GameMode.OnPause -= PlayExitAnimation;
        GameMode.OnResume -= PlayEntryAnimation;
        GameMode.OnGameFail -= OnGameOver;

    }

    private void Update()
    {
        // Nothing below runs without an active game mode, so Escape is ignored as well.
        if (GameManager.ActiveGameMode == null)
            return;

        if (Input.GetKeyDown(KeyCode.Escape))       
            PauseGame();        

        // Read inside the null check on GameState below; a game mode without a GameState keeps
        // this value, so no pulse runs.
        float timeLeft = float.MaxValue;

        if (GameManager.ActiveGameMode != null)
        {
            coinText.text = GameManager.ActiveGameMode.LevelScoring.CollectedCoinCount.ToString();
            if (GameManager.ActiveGameMode.GameState != null)
            {
                timeLeft = GameManager.ActiveGameMode.GameState.Timer.TimeLeft;
                timerText.text = StringUtilities.ToTime(timeLeft);
                // The button is switched off while paused so it can't be pressed again, and comes
                // back on in any other state.
                if (GameManager.ActiveGameMode.GameState.StateMachine.CurrentState == eGameState.Paused)
                {
                    pauseButton.enabled = false;
                }
                else
                {
                    pauseButton.enabled = true;
                }
            }
        }
        // The pulse phase is the time elapsed since the warning threshold: with a 30 second
        // threshold and 25 seconds left, the pulse gets 5.
        if (timeLeft < timeToStartPulsating)
        {
            DisplayPulse(timeToStartPulsating - timeLeft);
        }
        else
        {
            timerText.color = baseColor;
        }

        // Once the window ends the text is forced visible again, since the last toggle may have
        // left it hidden.
        if (Time.time - flickerStartTime < flickerDuration)        
            DisplayCoinFlicker();        
        else if (!coinText.enabled)        
            coinText.enabled = true;        
    }

    /// <summary>
    /// The same controller goes to the head follower, whose camera callback does nothing until it
    /// has one.
    /// </summary>
    public void Initialize(PlayerController playerController)
    {
        this.playerController = playerController;
        this.headFollower.PlayerController = playerController;
    }

    public void PauseGame()
    {
        // No pausing while a level is loading
        if (LevelManager.Instance.IsLoadingLevel())
            return;

        // A pause is only requested when the game is not already paused, so Escape while paused
        // does nothing here.
        if (GameManager.ActiveGameMode != null && GameManager.ActiveGameMode.GameState.StateMachine.CurrentState != eGameState.Paused)
        {
            GameManager.ActiveGameMode.PauseGame();
        }
    }

    private void PlayerDamaged()
    {
        // Restarting both timers means a repeat hit extends the flicker, and its first toggle
        // waits a full period.
        flickerStartTime = Time.time;
        flickerTimer = Time.time;
    }

    private void OnGameOver()
    {
        // Game over sets its own flag and also plays the exit transition.
        animator.SetBool("isGameOver", true);
        PlayExitAnimation();
    }

    #region Animation Methods

    private void PlayExitAnimation()
    {           
        animator.SetBool("isHUDActivating", false);
    }
    private void PlayEntryAnimation()
    {
        animator.SetBool("isHUDActivating", true);
    }

    private void DisplayCoinFlicker()
    {
        // Toggles once per elapsed period: with 0.3 frequency and 1.0 duration, the text hides at
        // about 0.3s, shows at 0.6s and hides at 0.9s, then Update restores it after 1.0s.
        if (Time.time - flickerTimer > flickerFrequency)
        {
            flickerTimer = Time.time;
            coinText.enabled = !coinText.enabled;
        }
    }
    /// <summary>
    /// animationSpeed scales the elapsed time before sampling; the chosen shape yields the blend
    /// factor, which Color.Lerp clamps to 0..1 between the base and warning colors.
    /// </summary>
    private void DisplayPulse(float animationTime)
    {
        animationTime *= animationSpeed;
        float outValue = 0f;
        // An animationType not matched below leaves the factor at 0, which gives the base color.
        switch (animationType)
        {            
            case eAnimationType.AnimationCurve:
                outValue = animationCurve.Evaluate(animationTime);
                break;
            case eAnimationType.SawTooth:
                outValue = MathUtilities.SawTooth(1.0f, animationTime);
                break;
            case eAnimationType.BounceWave:
                outValue = MathUtilities.BounceWave(1.0f, animationTime);
                break;
            case eAnimationType.SineWave:
                outValue = MathUtilities.SineWave(1.0f, animationTime);
                break;
        }
        timerText.color = Color.Lerp(baseColor, pulsatingColor, outValue);
    }

    #endregion
}
