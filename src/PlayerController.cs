/*
 * Drives an auto-running player pawn from touch input. Swipes and taps become timed commands that
 * advance a state machine of running, idling, jumping, sliding, quick-falling and attacking, and
 * each transition action calls into the possessed pawn. Update moves the pawn right every frame,
 * feeds the command queue, detects crests and landings, and runs per-state logic such as the
 * attack clip sequence and the quick-fall stall. Initialize must run before Start and PossessPawn,
 * because upgrade checks read the player info and hit recovery reads character data; Activate then
 * turns control on. Damage either spends an armor shield charge or knocks the player out of
 * control for a while, with timed invincibility by layer swap and scattered coins.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using System.Linq;
using Newtonsoft.Json;

/// <summary>
/// The PlayerController initializes and controls Player pawns.  It handles movement, attacking, and damage.
/// </summary>
[RequireComponent(typeof(ContactInput))]
[RequireComponent(typeof(PlayerCamera))]
public class PlayerController : PawnController
{
    private const float CollisionSizeReduction = 0.92f;
    private const float JetGlovesGravityScale = 0;
    private const float QuickFallGravityScale = 0;
    /// <summary>
    /// Name of the physics layer the pawn is moved to while invincible; PossessPawn resolves it
    /// once into invincibilityLayer.
    /// </summary>
    private const string DamagedLayer = "IgnoreEnemy";

    /// <summary>
    /// Static, so one subscriber list is shared by every PlayerController instance; Update raises
    /// it on the frame the pawn goes from airborne to grounded.
    /// </summary>
    private static OnEventDelegate onPlayerLanded;

    [Header("Input")]
    [SerializeField] private float attackSwipeThreshold = 45;
    [SerializeField] private float jumpSwipeThreshold = 45;
    [SerializeField] private float slideSwipeThreshold = 45;
    /// <summary>
    /// Passed to the TimedCommandQueue constructor in Awake as the lifetime it is built with.
    /// </summary>
    [SerializeField] private float validActionLifetime = 0.3f;
    /// <summary>
    /// Reference directions compared against the normalized swipe: down slides or quick-falls,
    /// right attacks, up jumps, and MovementDirection is what Update feeds to Pawn.Move every
    /// active frame.
    /// </summary>
    private readonly Vector2 SlideSwipe = Vector2.down;
    private readonly Vector2 AttackSwipe = Vector2.right;
    private readonly Vector2 JumpSwipe = Vector2.up;
    private readonly Vector2 MovementDirection = Vector2.right;
    private readonly float SwipeThreshold = 0.01f;
    private readonly float LifeTimeThreshold = 0.02f;

    [Header("Sliding")]
    [SerializeField] private float slideHeight = 0.5f;
    [SerializeField] private float slideDuration = 0.5f;
    [SerializeField] private LayerMask slideCheckLayers;
    /// <summary>
    /// Chance per slide, from 0 to 1, that the extra voice line plays; 0 disables it and 0.25 plays
    /// it on roughly a quarter of slides outside the tutorial.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f)] private float slideVOFrequency;

    [Header("Quickfall")]
    [SerializeField] private float fallForce = -10.0f;
    [SerializeField] private float quickFallHorizontalLandingSpeed;
    [SerializeField] private bool useQuickfallHorizontalLandingSpeed = true;
    /// <summary>
    /// How long the quick fall holds quickFallStallVelocity before the downward push starts; only
    /// used while allowQuickFallStall is true.
    /// </summary>
    [SerializeField] private float quickFallStallDuration = 0.1f;
    [SerializeField] private bool allowQuickFallStall = true;
    [SerializeField] private Vector2 quickFallStallVelocity = Vector2.zero;
    /// <summary>
    /// After ForceJumpState, a quick fall is refused for this many seconds unless the player has
    /// jumped on their own since; see CanChangeState.
    /// </summary>
    [SerializeField] private float delayToAllowQuickfallOnForcedJump = 1.0f;
    [SerializeField] private UnityEvent onSoftLanding;
    [SerializeField] private UnityEvent onHardLanding;
    [SerializeField, Range(0.0f, 1.0f)] private float quickfallVOFrequency;

    [Header("Jumping")]
    [SerializeField] private float heldTrampolineStrength = 1.5f;
    [SerializeField] private float notHeldTrampolineStrength = 1.0f;
    /// <summary>
    /// Grace window in seconds after leaving the ground during which a jump still counts as a first
    /// jump; the default 0 allows a first jump only while grounded.
    /// </summary>
    [SerializeField] private float jumpNotOnGroundDuration = 0.0f;
    [SerializeField] private LayerMask ceilingMask;
    /// <summary>
    /// Seconds of airtime above which Land plays the landing voice line, measured from the last
    /// grounded frame.
    /// </summary>
    [SerializeField] private float timeInAirToPlayLandVO = 2.0f;
    [SerializeField] private float groundCheckDistance = 0.03f;

    [Header("Gameplay")]
    [SerializeField] private UpgradeData upgradeData;
    private ChargingShieldIcon chargingShieldIcon;

    [Header("Damage Inflicted")]
    [SerializeField] private LayerMask invincibilityEndCheckLayers;
    [SerializeField] private float invincibilityDuration = 1.0f;
    /// <summary>
    /// Base number of coins scattered per hit before the security pockets multiplier and the cap at
    /// the collected total.
    /// </summary>
    [SerializeField] private int coinsLost = 5;
    [SerializeField] private float coinLossAngleRange = 45;
    [SerializeField] private float coinLossForce = 1.0f;
    [SerializeField] private float coinRotationForce = 3;
    [SerializeField] private UnityEvent onDamaged;
    
    [Header("Attacking")]
    [SerializeField] private int attackClipToResetAt = 2;
    /// <summary>
    /// Kills needed inside timeForComboStreak seconds to trigger the combo voice line;
    /// timeBeforeNextComboStreak is the lockout after a combo before counting starts again.
    /// </summary>
    [SerializeField] private int killsNeededForCombo;
    [SerializeField] private float timeForComboStreak = 5;
    [SerializeField] private float timeBeforeNextComboStreak = 60;
    /// <summary>
    /// Camera X offsets aimed for at full attack speed for clips 0, 1, and 2 or later;
    /// GetAttackCameraOffset blends them with normalCameraOffset by speed.
    /// </summary>
    [SerializeField] private float attackCameraOffset1 = 2;
    [SerializeField] private float attackCameraOffset2 = 2;
    [SerializeField] private float attackCameraOffset3 = 2;
    [SerializeField] private float attackOffsetTime = 2;
    [SerializeField] private float normalOffsetTime = 2;
    [SerializeField] private SoundPlayer controllerSoundPlayer;
    [SerializeField] private float normalCameraOffset = 3;

    //  FSM and Transition Helpers
    private FiniteStateMachine<eState> fsm = new FiniteStateMachine<eState>();
    /// <summary>
    /// Holds swipe and tap commands as an action plus a condition, so input that arrives while a
    /// transition is not yet allowed can run later.
    /// </summary>
    private TimedCommandQueue commandQueue;
    private Vector2 originalAttackSize = Vector2.zero;
    private Vector2 originalAttackOffset = Vector2.zero;
    private PlayerInfo info;
    private CharacterGameDatabaseEntry characterData;
    private bool canUseJetGloves = true;
    /// <summary>
    /// Set false in Awake and true by Activate; while false, CanChangeState refuses every
    /// transition and OnDamage ignores hits.
    /// </summary>
    private bool isControllerActive = true;

    // Misc.
    private float timeSinceDeactivated;
    /// <summary>
    /// Time.time at which invincibility was last switched on, used by CanInvincibilityEnd.
    /// </summary>
    private float timeSinceInvincible;
    private int defaultLayer;
    private int invincibilityLayer;
    private float attackTimer;
    private eAttackState currentAttackState;
    private int currentAttackClip;
    /// <summary>
    /// Reused buffer for Physics2D.OverlapBoxNonAlloc in Attack; colliders beyond its 20 slots are
    /// not reported that frame.
    /// </summary>
    private Collider2D[] colliderCache = new Collider2D[20];

    // Event Handlers
    private static OnEventDelegate onDamageEvent;
    private OnAttackDelegate onAttackEvent;

    // Attack objects
    private AttackSequencer attackSequencer;

    /// <summary>
    /// While true, Update cancels vertical velocity and gravity unless ground is within
    /// groundCheckDistance, so the jet gloves attack hangs in the air.
    /// </summary>
    private bool hovering;
    /// <summary>
    /// Whether the pawn was airborne at the end of the previous Update; read before it is refreshed
    /// to detect landings and walking off edges.
    /// </summary>
    private bool inAir;
    /// <summary>
    /// Set by a grounded repeat attack swipe; HandleAttackState wraps the combo to clip 0 once the
    /// clip index reaches attackClipToResetAt.
    /// </summary>
    private bool attackResetRequested;
    private bool isInactiveFromHit = false;
    private bool isInputLocked = false;
    /// <summary>
    /// Vertical velocity at the end of the previous Update, used to detect the frame the pawn
    /// passes the top of its arc.
    /// </summary>
    private float previousVerticalVelocity;
    private float slideStartTime;
    private float timeAtLastJump;
    private bool hasJumped;
    private bool hasDoubleJumped;
    private bool hasQuickFallen = false;
    /// <summary>
    /// True after a jump started by Jump, false after ForceJumpState; only a false value with the
    /// delay still running blocks a quick fall.
    /// </summary>
    private bool wasInternalJump;
    private float timeAtLastForcedJump;
    /// <summary>
    /// Number of touches currently held, kept by OnContactDown and OnContactUp; ContactHeld reports
    /// whether it is above zero.
    /// </summary>
    private int contactCount = 0;
    /// <summary>
    /// Time.time of the most recent grounded frame, not a duration; jump grace and landing airtime
    /// are measured from it.
    /// </summary>
    private float timeSinceLastGrounded;
    private float quickFallStartTime;
    /// <summary>
    /// Time.time when the kill streak was last below the combo count; kills more than
    /// timeBeforeNextComboStreak seconds after it reset the streak.
    /// </summary>
    private float killStreakLockTimer;
    /// <summary>
    /// Time.time of the first kill in the current streak; a streak older than timeForComboStreak
    /// restarts on the next kill.
    /// </summary>
    private float killStreakTimer;
    private int killStreakCount;

    [Header("Fall Zoom")]
    [SerializeField] private AnimationCurve cameraZoomCurve;
    [SerializeField] private float cameraReturnSpeed = 1;
    [SerializeField] private float delayBeforeZoomIn = 0.75f;
    [SerializeField] private float delayBeforeZoomOut = 0.5f;
    [SerializeField] private LayerMask zoomGroundCheckLayer;
    [SerializeField] private float zoomGroundCheckDistance = 1;

    /// <summary>
    /// Position along cameraZoomCurve in seconds, clamped between 0 and the last key's time;
    /// HandleFallingCameraZoom raises it during long falls and lowers it afterwards.
    /// </summary>
    private float zoomTimer;
    /// <summary>
    /// Seconds since the pawn stopped falling; zoomTimer only starts shrinking once this passes
    /// delayBeforeZoomIn.
    /// </summary>
    private float zoomInDelayTimer;
    /// <summary>
    /// Seconds of falling with no ground within zoomGroundCheckDistance; zoomTimer only starts
    /// growing once this passes delayBeforeZoomOut.
    /// </summary>
    private float zoomOutDelayTimer;
    private Zoom zoom;
    private List<eGameDatabasePowerups> activePowerups = new List<eGameDatabasePowerups>();


    #region Event Handler Sugar

    static FSMDelegate eh;

    /// <summary>
    /// The Player has landed after hitting the ground.  Emitted only once per landing.
    /// </summary>
    public static OnEventDelegate OnPlayerLanded
    {
        get { return onPlayerLanded; }
        set { onPlayerLanded = value; }
    }

    #endregion

    #region Inspector Accessors

    /// <summary>
    /// The active PlayerCamera to follow the character.
    /// </summary>
    [HeaderAttribute("References")]
    [SerializeField] private PlayerCamera followCamera;
    public PlayerCamera FollowCamera
    {
        get { return followCamera; }
    }

    [SerializeField] private PlayerCamera parallaxCamera;
    public PlayerCamera ParallaxCamera
    {
        get { return parallaxCamera; }
    }
    
    /// <summary>
    /// The HUD to link to the active game mode.
    /// </summary>
    [SerializeField] private PlayerHUD hud;
    public PlayerHUD HUD
    {
        get { return hud; }
    }

    [SerializeField] private ContactInput input;

    /// <summary>
    /// The sliding duration.
    /// </summary>
    public float SlideDuration
    {
        get { return slideDuration; }
        set { slideDuration = value; }
    }

    /// <summary>
    /// The fall force.
    /// </summary>
    public float FallForce
    {
        get { return fallForce; }
        set { fallForce = value; }
    }
    
    /// <summary>
    /// The quick fall stall time in seconds to apply before landing.
    /// </summary>
    public float QuickFallStall
    {
        get { return quickFallStallDuration; }
        set { quickFallStallDuration = value; }
    }

    /// <summary>
    /// The held trampoline strength.
    /// </summary>
    public float HeldTrampolineStrength
    {
        get { return heldTrampolineStrength; }
        set { heldTrampolineStrength = value; }
    }

    /// <summary>
    /// The not held trampoline strength.
    /// </summary>
    public float NotHeldTrampolineStrength
    {
        get { return notHeldTrampolineStrength; }
        set { notHeldTrampolineStrength = value; }
    }

    /// <summary>
    /// The invincibility duration after a hit.
    /// </summary>
    public float InvincibilityDuration
    {
        get { return invincibilityDuration; }
        set { invincibilityDuration = value; }
    }

    public float NormalCameraOffset
    {
        get { return normalCameraOffset; }
    }

    /// <summary>
    /// The time to stay inactive after taking a hit.
    /// </summary>
    public float InactiveTimeAfterHit
    {
        get { return characterData.InactivetimeAfterHit;  }
        set { characterData.InactivetimeAfterHit = value; }
    }

    /// <summary>
    /// The time the attack swipe will last before the player falls.
    /// </summary>
    public float AttackDuration
    {
        get { return characterData.AttackDuration;  }
        set { characterData.AttackDuration = value; }
    }

    /// <summary>
    /// Event delegate for when any player receives damage.
    /// </summary>
    public static OnEventDelegate OnDamageEvent
    {
        get { return onDamageEvent; }
        set { onDamageEvent = value; }
    }
    
    /// <summary>
    /// Event delegate for when player attacks.
    /// </summary>
    public OnAttackDelegate OnAttack
    {
        get { return onAttackEvent; }
        set { onAttackEvent = value; }
    }

    public bool IsControllerActive
    {
        get { return isControllerActive; }
    }
    public bool IsInputLocked {
        get { return isInputLocked; }
        set { isInputLocked = value; }
    }

    public bool ContactHeld {
        // True while at least one touch is down, counting contacts seen even while input is
        // locked.
        get { return contactCount > 0; }
    }

    public List<eGameDatabasePowerups> ActivePowerups
    {
        get { return activePowerups; }
    }
    
    /// <summary>
    /// Lazily fetches and caches the follow camera's Zoom component; it stays null until
    /// FollowCamera exists, and HandleFallingCameraZoom writes to it without a null check.
    /// </summary>
    private Zoom Zoom
    {
        get
        {
            if (zoom == null && FollowCamera != null)
            {
                zoom = FollowCamera.ZoomComponent;
            }
            return zoom;
        }
    }
    #endregion
    
    #region Unity Flow

    protected override void Awake()
    {
        base.Awake();

        // Control stays off until Activate is called, so the pawn neither auto-runs nor accepts
        // input right after spawning.
        isControllerActive = false;

        commandQueue = new TimedCommandQueue(validActionLifetime);

        // Transitions must be registered before PossessPawn calls fsm.Initialize and before any
        // input can call fsm.Advance.
        BuildStateMachine();

        // Snap both cameras to the controller's X and Y while keeping their own Z depth, so they
        // start over the player instead of panning in.
        Vector3 followCameraPosition = followCamera.transform.position;
        followCameraPosition.x = transform.position.x;
        followCameraPosition.y = transform.position.y;
        followCamera.transform.position = followCameraPosition;

        Vector3 parallaxCameraPosition = parallaxCamera.transform.position;
        parallaxCameraPosition.x = transform.position.x;
        parallaxCameraPosition.y = transform.position.y;
        parallaxCamera.transform.position = parallaxCameraPosition;
    }
    
	protected override void Start () {
        base.Start();
        
        // With the armor upgrade the pawn starts with DamageReceivingScale 0 and a shield icon
        // showing the remaining charges; OnDamage spends charges and restores the scale to 1 when
        // they run out.
        if (IsUpgradeUnlocked(eGameDatabaseUpgrades.upgrade_armor.ToString()))
        {
            GameObject chargingShieldIconObject = FactoryDatabase.Instance.RequestObjectFromFactory(upgradeData.ChargingShieldIconType, true);
            chargingShieldIcon = chargingShieldIconObject.GetComponent<ChargingShieldIcon>();
            PowerupIconController.Instance.Add(chargingShieldIconObject.transform);
            this.Pawn.DamageReceivingScale = 0;
            chargingShieldIcon.SetProtectionCount(upgradeData.ChargingShieldProtectionCount);
        }
    }
	
    protected override void OnEnable()
    {
        base.OnEnable();
        PlayerCamera.OnPostCameraUpdate += FollowCameraUpdate;
        // Added here rather than in Start, so they come back after OnDisable removes them.
        InputGroup gameplayInput = input.GetInputGroup(eInputGroupType.Gameplay);
        gameplayInput.OnSwipe += OnSwipe;
        gameplayInput.OnContactTap += OnContactTap;
        gameplayInput.OnContactDown += OnContactDown;
        gameplayInput.OnContactUp += OnContactUp;
    }
    
    protected override void OnDisable()
    {
        base.OnDisable();
        PlayerCamera.OnPostCameraUpdate -= FollowCameraUpdate;
        InputGroup gameplayInput = input.GetInputGroup(eInputGroupType.Gameplay);
        gameplayInput.OnSwipe -= OnSwipe;
        gameplayInput.OnContactTap -= OnContactTap;
        gameplayInput.OnContactDown -= OnContactDown;
        gameplayInput.OnContactUp -= OnContactUp;
    }

    /// <summary>
    /// The order matters: control and input run first, then crest and landing checks that compare
    /// against last frame's inAir and previousVerticalVelocity, then the per-state handler, and
    /// only then are those two fields refreshed for the next frame.
    /// </summary>
    void Update()
    {
        if(Pawn != null)
        {
            if(CanInvincibilityEnd())
            {
                SetInvincibility(false);
            }

            if(isControllerActive)
            {
                HandleFallingCameraZoom();
                // The pawn is always pushed right at full input while active; the player only
                // chooses jumps, slides, quick falls and attacks.
                Pawn.Move(MovementDirection, 1.0f);

                if(!isInputLocked)
                {
                    // Unscaled delta time keeps buffered commands ageing at real-time speed even
                    // when Time.timeScale is changed.
                    commandQueue.Update(Time.unscaledDeltaTime);
                }
            }
            else if(isInactiveFromHit)
            {
                // Control comes back once InactivetimeAfterHit seconds have passed since OnDamage
                // stamped timeSinceDeactivated, and the pawn is set running again.
                float inactiveTime = characterData.InactivetimeAfterHit;

                if(IsUpgradeUnlocked(GameDatabase.Instance.GetUpgrade(eGameDatabaseUpgrades.upgrade_armor).ID))
                {
                    inactiveTime = characterData.InactivetimeAfterHit;
                }

                if(Time.time - timeSinceDeactivated > inactiveTime)
                {
                    isControllerActive = true;
                    isInactiveFromHit = false;
                    Run();
                }
            }
            else
            {
                // Deactivated without a pending hit recovery, for example after Deactivate, the
                // pawn keeps falling but is held in place horizontally.
                Pawn.Velocity = new Vector2(0, Pawn.Velocity.y);
            }

            // Missed crest, start falling.
            if(previousVerticalVelocity > 0 && Pawn.Velocity.y < 0 && fsm.CurrentState != eState.Attacking)
            {
                Pawn.Fall();
            }

            // Runs only on the first grounded frame after being airborne, so OnPlayerLanded fires
            // once per landing.
            if(inAir && Pawn.IsGrounded)
            {
                // CanChangeState refuses Running and Idling while sliding or attacking, so a
                // landing does not cut those states short.
                if( CanChangeState(eState.Running) || CanChangeState(eState.Idling) )
                {
                    // Time.time does not change within a frame, so this skips the landing
                    // transition on the same frame a jump started while still touching ground.
                    if( timeAtLastJump < Time.time )
                    {
                        ChangeStateToRunOrIdling();
                    }
                }

                hasDoubleJumped = false;
                hasJumped = false;

                // The jet gloves charge and normal gravity come back on landing, except mid-attack
                // where OnAttackEnd handles them.
                if(fsm.CurrentState != eState.Attacking)
                {
                    canUseJetGloves = true;
                    Pawn.GravityScale = 1.0f;
                }

                if(OnPlayerLanded != null)
                {
                    OnPlayerLanded();
                }
            }

            // While hovering, vertical motion is frozen until ground is within
            // groundCheckDistance, at which point gravity returns so the pawn settles onto it.
            if(hovering)
            {
                if(Pawn.Movement.CheckForGroundCollision(groundCheckDistance))
                {
                    Pawn.GravityScale = 1;
                }
                else
                {
                    Pawn.GravityScale = 0;
                    Pawn.Velocity = new Vector2(Pawn.Velocity.x, 0);
                }
            }

            if(Pawn.IsGrounded) {
                timeSinceLastGrounded = Time.time;
            }

            HandleCurrentState();
            inAir = !Pawn.IsGrounded;
            previousVerticalVelocity = Pawn.Velocity.y;
        }
    }

    #endregion
    
    #region Actor Accessors

    /// <summary>
    /// Stores the unmodified attack box before any upgrade resizes it, points both cameras at the
    /// new pawn, hooks damage and animation-end callbacks, and applies skins from every profile
    /// upgrade marked as skinned. Uses IsUpgradeUnlocked, so Initialize must already have set info.
    /// </summary>
    public override void PossessPawn(CharacterPawn pawn)
    {
        base.PossessPawn(pawn);

        originalAttackSize = pawn.AttackSize;
        originalAttackOffset = pawn.AttackOffset;

        followCamera.SwapTarget(pawn);
        parallaxCamera.SwapTarget(pawn);
        
        Pawn.OnPawnDamage += OnDamage;

        defaultLayer = Pawn.gameObject.layer;
        invincibilityLayer = LayerMask.NameToLayer(DamagedLayer);

        (PawnAs<AnimatedCharacterPawn>()).OnAnimationEndCallback(eAnimations.Slide2Run, PlayRunOrIdle);
        (PawnAs<AnimatedCharacterPawn>()).OnAnimationEndCallback(eAnimations.Land, PlayRunOrIdle);
        for(int upgradeIndex = 0; upgradeIndex < GameDatabase.Instance.Upgrades.Count; upgradeIndex++) {
            CollectUpgrades(upgradeIndex);
        }

        PawnAs<AnimatedCharacterPawn>().ApplySkin();

        // Extendo punch widens the attack box and shifts it right by half the growth, so only the
        // front edge moves. With width 1 and ExtendoPunchAmount 2, the width becomes 2 and the
        // offset moves 0.5 right, leaving the back edge where it was.
        if (IsUpgradeUnlocked(GameDatabase.Instance.GetUpgrade(eGameDatabaseUpgrades.upgrade_extendopunch).ID))
        {
            Vector2 newSize = originalAttackSize;
            newSize.x *= upgradeData.ExtendoPunchAmount;

            float offset = (newSize.x - Pawn.AttackSize.x) * 0.5f;
            Vector2 newOffset = Vector2.right * offset;

            Pawn.AttackOffset += newOffset;
            Pawn.AttackSize = newSize;
        }   

        // The machine starts in Idling here, so PossessPawn must run before any input or
        // Deactivate calls fsm.Advance.
        fsm.Initialize(eState.Idling);
        attackSequencer = Pawn.AttackSequencer;
    }
    #endregion

    #region PawnController

    public void Activate()
    {
        isControllerActive = true;
        Pawn.Run();

        // The start voice line is skipped in the tutorial level and while input is locked.
        if( GameManager.SelectedLevel != eGameDatabaseLevels.level_tutorial && !isInputLocked)
        {
            Pawn.SoundEffects.Play(eSoundTypes.GoVO);
        }

        followCamera.FollowTarget();
        parallaxCamera.FollowTarget();
    }

    public void Deactivate()
    {
        // Advancing to Idling runs whatever transition action is registered from the current
        // state, for example ending an attack or slide.
        fsm.Advance(eState.Idling);
        
        isControllerActive = false;
        // Clearing the hit flag sends Update to its last branch, which pins horizontal velocity to
        // zero rather than restoring control after a timeout.
        isInactiveFromHit = false;
        Pawn.Idle();
        Pawn.Velocity = Vector2.zero;
    }

    /// <summary>
    /// Toggles invincibility, applying the proper effects to the currently possessed pawn.
    /// </summary>
    /// <param name="state">If set to <c>true</c> place in invincible mode.</param>
    public override void SetInvincibility(bool state)
    {
        base.SetInvincibility(state);
        
        if(state)
        {
            Pawn.gameObject.layer = invincibilityLayer;
            // Update ends invincibility once invincibilityDuration seconds have passed since this
            // stamp, checked through CanInvincibilityEnd.
            timeSinceInvincible = Time.time;
        }
        else
        {
            Pawn.gameObject.layer = defaultLayer;
            // Resetting the last damage ID when invincibility ends lets the pawn register the next
            // hit afresh.
            Pawn.LastDamageID = -1;
        }
    }

    #endregion

    #region Public API

    /// <summary>
    /// Must be called before Start and before PossessPawn: it sets info, which every upgrade check
    /// reads, and characterData, which hit recovery and the attack duration property read. The Zoom
    /// component is taken from the main camera passed in.
    /// </summary>
    public void Initialize(PlayerInfo playerInfo, Camera camera, Camera parallaxCamera, PlayerHUD hud)
    {
        info = playerInfo;
        characterData = GameDatabase.Instance.GetCharacter(GameManager.SelectedCharacter);
        followCamera.MainCamera = camera;
        this.parallaxCamera.MainCamera = parallaxCamera;
        followCamera.ZoomComponent = camera.GetComponent<Zoom>();
        
        this.hud = hud;
        this.hud.Initialize(this);
    }
    
    /// <summary>
    /// Enters Jumping through the registered transition action from the current state; from
    /// QuickFalling that action does nothing.
    /// </summary>
    public void ForceJumpState()
    {
        fsm.Advance(eState.Jumping);
        
        // These must come after the Advance, because a transition that calls Jump sets
        // wasInternalJump to true; setting it false here marks the jump as forced so quick falls
        // stay blocked for delayToAllowQuickfallOnForcedJump seconds.
        wasInternalJump = false;    
        timeAtLastForcedJump = Time.time;
        hasQuickFallen = false;
    }

    public void ResetDoubleJump()
    {
            hasDoubleJumped = false;
    }

    public void ResetJetGloves()
    {
        canUseJetGloves = true;
    }
    
    /// <summary>
    /// particleType must match an eFactoryObjects member name exactly; Enum.Parse throws for any
    /// other string.
    /// </summary>
    public void SpawnParticles(string particleType)
    {
        eFactoryObjects factoryObject = (eFactoryObjects)Enum.Parse(typeof(eFactoryObjects), particleType);
        GameObject explosion = FactoryDatabase.Instance.RequestObjectFromFactory(factoryObject, true);
        explosion.transform.position = Pawn.transform.position;
        explosion.GetComponent<Effect>().Play();
    }
    
    /// <summary>
    /// Runs every frame in the Attacking state. Each overlapping IDamageable whose root is not
    /// tagged Player receives a hit aimed from the pawn toward its bounds center. The current clip
    /// index is used as the damage ID and only the pawn's horizontal velocity is passed on.
    /// Successful hits spawn the clip's effect and sound and may advance the kill streak.
    /// </summary>
    public void Attack()
    {
        int numColliders = Physics2D.OverlapBoxNonAlloc((Vector2)Pawn.AttackPosition, Pawn.AttackSize, 0, colliderCache, Pawn.AttackCheckIgnoreMask);

        for(int i = 0; i < numColliders; ++i)
        {
            Collider2D attackCollision = colliderCache[i];
            IDamageable attackResponder = attackCollision.GetComponent<IDamageable>();

            if(attackResponder != null && !attackCollision.transform.root.CompareTag("Player"))
            {
                CharacterPawn damageablePawn = attackResponder as CharacterPawn;
                // Records whether the target was alive before this hit, so only the hit that kills
                // it counts toward the streak.
                bool targetWasActive = false;
                if(damageablePawn != null)
                {
                    targetWasActive = !damageablePawn.IsDead;
                }

                Vector3 toCollision = attackCollision.bounds.center - Pawn.transform.position;
                Vector2 toCollision2D = toCollision;
                Vector2 direction = toCollision2D.normalized;

                DamageData damageData = new DamageData
                {
                    Damage = Pawn.AttackStrength,
                    Direction = direction,
                    DamageType = DetermineDamageType(),
                    Velocity = new Vector2(Pawn.Velocity.x, 0),
                    ID = currentAttackClip
                };

                bool succeeded = attackResponder.ApplyDamage(damageData, false);

                if(succeeded)
                {
                    AttackClip curentClip = attackSequencer.AttackClips[currentAttackClip];
                    GameObject attackEffectObject = FactoryDatabase.Instance.RequestObjectFromFactory(curentClip.AttackEffect, true);
                    Vector3 effectPosition = curentClip.PunchEffectLocation.position;

                    if (IsUpgradeUnlocked(eGameDatabaseUpgrades.upgrade_extendopunch.ToString()))
                    {
                        // With extendo punch, the effect is pushed forward to at least the
                        // target's center, since the box can reach past the clip's punch location.
                        effectPosition.x = Mathf.Max(effectPosition.x, attackCollision.bounds.center.x);
                    }

                    attackEffectObject.transform.position = effectPosition;
                    Effect attackEffect = attackEffectObject.GetComponent<Effect>();
                    attackEffect.Play();

                    Pawn.SoundEffects.Play(curentClip.AttackSoundType);

                    // Streak example with 3 kills needed, a 5 s window and a 60 s lockout. While
                    // below 3 the lock stamp follows each kill, a stale streak older than 5 s
                    // restarts, and the third quick kill plays the voice line. Later kills keep
                    // counting past 3 without the line until 60 s after that third kill, when the
                    // next kill resets the count to 0. With 0 kills needed the count never equals
                    // it and the line never plays.
                    if(damageablePawn != null && damageablePawn.IsDead && targetWasActive)
                    {
                        if(killStreakCount < killsNeededForCombo)
                        {
                            killStreakLockTimer = Time.time;
                        }

                        if(Time.time - killStreakLockTimer < timeBeforeNextComboStreak)
                        {
                            if(Time.time - killStreakTimer > timeForComboStreak && killStreakCount < killsNeededForCombo)
                            {
                                killStreakCount = 0;
                            }

                            if(killStreakCount == 0)
                            {
                                killStreakTimer = Time.time;
                            }

                            killStreakCount++;

                            if(killStreakCount == killsNeededForCombo)
                            {
                                Pawn.SoundEffects.Play(eSoundTypes.DefeatManyEnemiesVO);
                            }
                        }
                        else
                        {
                            killStreakCount = 0;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Changes only the layer: it neither stamps timeSinceInvincible nor calls
    /// base.SetInvincibility, so the timed end in Update is not started by this call.
    /// </summary>
    public void MakePlayerInvincible()
    {
        Pawn.gameObject.layer = invincibilityLayer;
    }
    #endregion

    #region Helper Code

    /// <summary>
    /// Attacks in the air deal ground-type damage when the jet gloves upgrade is owned, so airborne
    /// and grounded attacks then hit as the same type.
    /// </summary>
    private eDamageType DetermineDamageType()
    {
        if(inAir)
        {
            if (IsUpgradeUnlocked(eGameDatabaseUpgrades.upgrade_jetgloves.ToString()))
            {
                return eDamageType.Ground;
            }

            return eDamageType.InAir;
        }

        return eDamageType.Ground;
    }

    /// <summary>
    /// Checks the main player's profile from GameManager rather than info, and adds the upgrade's
    /// skin only when it is marked as skinned.
    /// </summary>
    private void CollectUpgrades(int upgradeIndex) {
        if(GameManager.GetMainPlayer().GetPlayerProfile().GetData().Upgrades.ContainsKey(GameDatabase.Instance.Upgrades[upgradeIndex].ID) && GameDatabase.Instance.Upgrades[upgradeIndex].SkinSetting == eSkinType.Skinned) {
            PawnAs<AnimatedCharacterPawn>().AddSkin(GameDatabase.Instance.Upgrades[upgradeIndex].SkinType);
        }
    }

    private void RemoveUpgrade(int upgradeIndex) {
        if(GameDatabase.Instance.Upgrades[upgradeIndex].SkinSetting == eSkinType.Skinned) {
            PawnAs<AnimatedCharacterPawn>().RemoveSkin(GameDatabase.Instance.Upgrades[upgradeIndex].SkinType);
        }
    }

    private void RemovePowerup(int powerupIndex) {
        if(GameDatabase.Instance.Powerups[powerupIndex].SkinSetting == eSkinType.Skinned) {
            PawnAs<AnimatedCharacterPawn>().RemoveSkin(GameDatabase.Instance.Powerups[powerupIndex].SkinType);
        }
    }

    /// <summary>
    /// Runs after each camera update; for the non-parallax camera it keeps the controller's own
    /// transform one unit in front of the main camera along Z.
    /// </summary>
    private void FollowCameraUpdate(PlayerCamera camera)
    {
        if(!camera.IsParallaxCamera && followCamera != null)
        {
            transform.position = followCamera.MainCamera.transform.position + Vector3.forward;
        }
    }
    #endregion
    
    #region Player Intents

    /// <summary>
    /// Registers one action per from-to state pair; fsm.Advance runs the action for the current
    /// pair. Combined actions end the old state before starting the new one, such as EndSlide then
    /// Jump.
    /// </summary>
    private void BuildStateMachine()
    {
        fsm.AddTransition(eState.Running, eState.Jumping, Jump);
        fsm.AddTransition(eState.Running, eState.Attacking, BeginAttack);
        fsm.AddTransition(eState.Running, eState.QuickFalling, OnQuickFall);
        fsm.AddTransition(eState.Running, eState.Idling, Idle);
        fsm.AddTransition(eState.Running, eState.Sliding, Slide);
        // A Running to Running advance happens when landing while already running; it plays the
        // landing first only if the pawn was in the air last frame.
        fsm.AddTransition(eState.Running, eState.Running, () =>
        {
            if(inAir)
            {
                Land();
            }

            Run();
        } );

        fsm.AddTransition(eState.Jumping, eState.Attacking, BeginAttack);
        fsm.AddTransition(eState.Jumping, eState.Jumping, Jump);
        fsm.AddTransition(eState.Jumping, eState.Running, Land);
        fsm.AddTransition(eState.Jumping, eState.QuickFalling, OnQuickFall);
        fsm.AddTransition(eState.Jumping, eState.Sliding, Slide);
        fsm.AddTransition(eState.Jumping, eState.Idling, Land);

        // A jump into QuickFalling's Jumping transition runs no action, so ForceJumpState during a
        // quick fall changes state without a jump impulse.
        fsm.AddTransition(eState.QuickFalling, eState.Jumping, () => { });
        fsm.AddTransition(eState.QuickFalling, eState.Running, Land);
        fsm.AddTransition(eState.QuickFalling, eState.Idling, Land);
        fsm.AddTransition(eState.QuickFalling, eState.Sliding, () =>
        {
            Land();
            Slide();
        } );
        
        fsm.AddTransition(eState.Sliding, eState.Running, EndSlide);
        fsm.AddTransition(eState.Sliding, eState.Idling, EndSlide);
        fsm.AddTransition(eState.Sliding, eState.Jumping, () =>
        {
            EndSlide();
            Jump();
        });
        fsm.AddTransition(eState.Sliding, eState.Attacking, () =>
        {
            EndSlide();
            BeginAttack();
        } );

        // A second attack swipe while attacking does not restart the combo; it only requests a
        // wrap back to clip 0 if grounded.
        fsm.AddTransition(eState.Attacking, eState.Attacking, ResetAttack);
        fsm.AddTransition(eState.Attacking, eState.Running, () =>
        {
            Run();
            OnAttackEnd();
        } );
        fsm.AddTransition(eState.Attacking, eState.Sliding, () =>
        {
            OnAttackEnd();
            Slide();
        } );
        fsm.AddTransition(eState.Attacking, eState.QuickFalling, () =>
        {
            OnAttackEnd();
            OnQuickFall();
        } );
        fsm.AddTransition(eState.Attacking, eState.Jumping, () =>
        {
            OnAttackEnd();
            Jump();
        } );
        fsm.AddTransition(eState.Attacking, eState.Idling, () =>
        {
            Idle();
            OnAttackEnd();
        } );

        fsm.AddTransition(eState.Idling, eState.Attacking, BeginAttack);
        fsm.AddTransition(eState.Idling, eState.Jumping, Jump);
        fsm.AddTransition(eState.Idling, eState.Running, Run);
        fsm.AddTransition(eState.Idling, eState.Sliding, Slide);
        fsm.AddTransition(eState.Idling, eState.Idling, () =>
        {
            if(inAir)
            {
                Land();
            }

            Idle();
        } );
    }

    /// <summary>
    /// Per-frame logic for states that need it: slides end on a timer, attacks step through their
    /// clips, quick falls stall then push down, and run or idle animations follow actual horizontal
    /// speed.
    /// </summary>
    private void HandleCurrentState()
    {
        switch(fsm.CurrentState)
        {
        case eState.Sliding:
            if(CanSlideEnd())
            {
                ChangeStateToRunOrIdling();
            }
            break;

        case eState.Attacking:
            HandleAttackState();
            break;

        case eState.QuickFalling:
            // The stall velocity is reapplied every frame in this state, and once the stall time
            // passes gravity is restored and the downward push is applied every frame after that.
            if (allowQuickFallStall)
            {
                Pawn.Velocity = quickFallStallVelocity;
            }

            if (Time.time - quickFallStartTime > quickFallStallDuration || !allowQuickFallStall)
            {
                Pawn.GravityScale = 1;
                Pawn.QuickFall(fallForce);
                // Land reads this flag to pick the hard landing event and the horizontal landing
                // speed.
                hasQuickFallen = true;
            }
            break;

        case eState.Running:
        case eState.Idling:
            // Speed 0.05 is the cut-off between standing and moving; hitting a ceilingMask
            // collider within 0.5 units ahead while stopping plays a bump sound.
            if(Pawn.IsIdling() && Mathf.Abs(Pawn.Velocity.x) > 0.05f) {
                Run();
            }else
            if(Pawn.IsRunning() && Mathf.Abs(Pawn.Velocity.x) < 0.05f) {
                bool ceiling = Physics2D.Raycast(Pawn.transform.position, Vector2.right, 0.5f, ceilingMask);
                if(ceiling) {
                    controllerSoundPlayer.Play(eSoundTypes.BumpIntoWall);
                }
                Idle();
            }else
            if(!Pawn.IsGrounded && !inAir)
            {
                Pawn.Fall();
            }
            break;
        }
    }

    /// <summary>
    /// Blends from normalCameraOffset at zero speed to the given attack offset at
    /// MaxHorizontalAttackVelocity. With normal 3, attack offset 2 and half the maximum speed, 0.5
    /// * (2 - 3) + 3 = 2.5.
    /// </summary>
    float GetAttackCameraOffset(float aAttackOffsetValue) 
    {
        float velocityRatio = Pawn.RigidBody.velocity.x / Pawn.Movement.MaxHorizontalAttackVelocity;
        float xOffset = velocityRatio * (aAttackOffsetValue - normalCameraOffset) + normalCameraOffset;
        return xOffset;
    }

    /// <summary>
    /// Each clip runs for its AttackDuration, then a PostDelayDuration, then the next clip starts.
    /// Example with 3 clips and attackClipToResetAt 2: clips 0 and 1 play; when advancing to 2 a
    /// pending reset wraps to 0; otherwise clip 2 plays and moving to 3 ends the attack through
    /// ChangeStateToRunOrIdling.
    /// </summary>
    private void HandleAttackState()
    {
        // Attacks move at the attack speed; ChangeStateToRunOrIdling restores the normal maximum.
        Pawn.Movement.HorizontalVelocity = this.Pawn.Movement.MaxHorizontalAttackVelocity;

        Attack();

        AttackClip currentClip = attackSequencer.AttackClips[currentAttackClip];

        if(currentAttackState == eAttackState.Attacking)
        {
            if(Time.time - attackTimer > currentClip.AttackDuration)
            {
                currentAttackState = eAttackState.PostDelay;
                attackTimer = Time.time;
            }
        }
        else if(currentAttackState == eAttackState.PostDelay)
        {
            if(Time.time - attackTimer > currentClip.PostDelayDuration)
            {
                currentAttackClip++;

                if(attackResetRequested && currentAttackClip >= attackClipToResetAt)
                {
                    currentAttackClip = 0;
                    attackResetRequested = false;
                }

                if(currentAttackClip < attackSequencer.AttackClips.Length)
                {
                    currentAttackState = eAttackState.Attacking;
                    attackTimer = Time.time;

                    PlayCurrentAttackClipEffects();
                    float offsetPoint = 0;
                    if(currentAttackClip == 0){
                        offsetPoint = GetAttackCameraOffset(attackCameraOffset1);
                    } else if(currentAttackClip == 1) {
                        offsetPoint = GetAttackCameraOffset(attackCameraOffset2);
                    }else {
                        offsetPoint = GetAttackCameraOffset(attackCameraOffset3);
                    }

                    // The camera offset is only ever lowered toward the attack offset here, never
                    // raised; ChangeStateToRunOrIdling restores the normal offset.
                    if(followCamera.TargetXOffset > offsetPoint) {
                        followCamera.TargetXOffset = offsetPoint;
                    }

                    followCamera.OffsetSmoothTimeX = attackOffsetTime;

                    if(OnAttack != null)
                    {
                        OnAttack(currentAttackClip);
                    }
                }
                else
                {
                    currentAttackClip = 0;
                    ChangeStateToRunOrIdling();
                }
            }
        }
        
    }

    /// <summary>
    /// Zooms out during long falls and back in after landing. The out-zoom starts only after
    /// delayBeforeZoomOut seconds of falling with no ground within zoomGroundCheckDistance below,
    /// and the return starts delayBeforeZoomIn seconds after falling stops, moving back at
    /// cameraReturnSpeed.
    /// </summary>
    private void HandleFallingCameraZoom()
    {
        bool isFalling = Pawn.Velocity.y < 0.0f;

        if(isFalling)
        {
            if(Physics2D.Raycast(Pawn.transform.position, Vector2.down, zoomGroundCheckDistance, zoomGroundCheckLayer).collider == null)
            {
                zoomOutDelayTimer += Time.deltaTime;
            }
            
            if(zoomOutDelayTimer > delayBeforeZoomOut)
            {
                zoomTimer += Time.deltaTime;
                zoomInDelayTimer = 0.0f;
            }
        }
        else
        {
            zoomOutDelayTimer = 0.0f;
            zoomInDelayTimer += Time.deltaTime;

            if(zoomInDelayTimer > delayBeforeZoomIn)
            {
                zoomTimer -= Time.deltaTime * cameraReturnSpeed;
            }
        }

        // cameraZoomCurve needs at least one key; its last key's time caps how far the zoom timer
        // can run.
        float maxTime = cameraZoomCurve[cameraZoomCurve.length - 1].time;
        zoomTimer = Mathf.Clamp(zoomTimer, 0.0f, maxTime);

        // The curve is only sampled while the timer is above zero, so ZoomAmount is not written on
        // frames where it sits at 0.
        if(zoomTimer > 0)
        {
            float zoomDiff = cameraZoomCurve.Evaluate(zoomTimer);
            Zoom.ZoomAmount = zoomDiff;
        }
    }

    #endregion

    #region Controller Input

    /// <summary>
    /// Each gesture direction is tested by dot product against the cosine of its threshold. With 45
    /// degree thresholds the limit is about 0.707, so a swipe 30 degrees above right gives 0.866
    /// against right and registers an attack, but only 0.5 against up, so no jump. Wider thresholds
    /// can let one swipe register several commands.
    /// </summary>
    private void OnSwipe(Contact contact)
    {
        if(isInputLocked)
        {
            return;
        }

        Vector2 direction = contact.NormalizedDirection;

        float attackDot = Mathf.Cos(Mathf.Deg2Rad * attackSwipeThreshold);
        float jumpDot = Mathf.Cos(Mathf.Deg2Rad * jumpSwipeThreshold);
        float slideDot = Mathf.Cos(Mathf.Deg2Rad * slideSwipeThreshold);

        float slideMatch = Vector2.Dot(direction, SlideSwipe);

        bool slideHit = slideMatch > slideDot;
        if(slideHit)
        {
            // Downward swipes become a quick fall in the air and a slide on the ground; each
            // condition rechecks grounding, since the queued command may run on a later frame.
            if(!Pawn.IsGrounded)
            {
                commandQueue.RegisterCommand(() =>
                {
                    fsm.Advance(eState.QuickFalling);
                }, () =>
                {
                    return CanChangeState(eState.QuickFalling) && !Pawn.IsGrounded;
                } );
            }
            else
            {
                commandQueue.RegisterCommand(() =>
                {
                    fsm.Advance(eState.Sliding);
                }, () =>
                {
                    return CanChangeState(eState.Sliding) && Pawn.IsGrounded;
                });
            }
        }

        float attackMatch = Vector2.Dot(direction, AttackSwipe);

        bool attackHit = attackMatch > attackDot;
        if(attackHit)
        {
            commandQueue.RegisterCommand(() =>
            {
                fsm.Advance(eState.Attacking);
            }, () =>
            {
                return CanChangeState(eState.Attacking);
            } );
        }

        float jumpMatch = Vector2.Dot(direction, JumpSwipe);

        bool jumpHit = jumpMatch > jumpDot;
        if(jumpHit)
        {
            commandQueue.RegisterCommand(() =>
            {
                fsm.Advance(eState.Jumping);
            }, () =>
            {
                return CanChangeState(eState.Jumping) && CanJump();
            });
        }
    }
    
    private void OnContactTap(Contact contact)
    {
        if (isInputLocked)
        {
            return;
        }

        // A tap queues the same jump as an upward swipe, with the same state and ceiling checks.
        commandQueue.RegisterCommand(() =>
        {
            fsm.Advance(eState.Jumping);
        }, () =>
        {
            return CanChangeState(eState.Jumping) && CanJump();
        });
    }

    private void OnContactDown(Contact contact)
    {
        // contactCount tracks how many touches are held. It is counted while input is locked too,
        // so a lock between down and up cannot leave the count uneven.
        contactCount++;
    }

    private void OnContactUp(Contact contact)
    {
        contactCount--;
    }

    #endregion
    
    #region Sliding

    /// <summary>
    /// Upward velocity and any pending upward velocity change are cleared so a slide started while
    /// rising stays low instead of carrying on upward.
    /// </summary>
    private void Slide()
    {
        Pawn.StartSlide(slideHeight);

        if(Pawn.Velocity.y > 0)
        {
            Pawn.Velocity = new Vector2(Pawn.Velocity.x, 0);
        }

        if(Pawn.Movement.VelocityChange.y > 0)
        {
            Pawn.Movement.VelocityChange = new Vector2(Pawn.Movement.VelocityChange.x, 0);
        }

        slideStartTime = Time.time;
        Pawn.SoundEffects.Play(eSoundTypes.SlideVO);

        if (UnityEngine.Random.Range(0.0f, 1.0f) < slideVOFrequency && GameManager.SelectedLevel != eGameDatabaseLevels.level_tutorial) {
            controllerSoundPlayer.Play(eSoundTypes.TutorialSlideCongratulationsVO);
        }
    }

    private void EndSlide()
    {
        Pawn.EndSlide();
    }

    /// <summary>
    /// A slide lasts at least slideDuration seconds; after that it ends at once if the pawn has
    /// stopped, or otherwise only when there is room to stand up.
    /// </summary>
    private bool CanSlideEnd()
    {
        if(Time.time - slideStartTime < slideDuration)
        {
            return false;
        }

        if(Mathf.Abs(Pawn.Velocity.x) < 0.05f)
        {
            return true;
        }

        return WouldSlideEndCollide();
    }

    /// <summary>
    /// Returns true when the crouch trigger overlaps nothing that counts: dead characters, any
    /// character while the pawn is invincible, pickups, colliders under a RevisedBossNode, the pawn
    /// itself and inactive colliders are ignored.
    /// </summary>
    private bool WouldSlideEndCollide()
    {
        bool willCollide = Pawn.CrouchTrigger.IsOverlapping(( collider ) =>
        {
            bool isValidCollision = collider.isActiveAndEnabled;

            CharacterPawn character = collider.GetComponentInParent<CharacterPawn>();

            if(character != null && (character.IsDead || Pawn.Invincible))
            {
                return false;
            }

            if(collider.GetComponent<Pickup>() != null || collider.GetComponentInParent<RevisedBossNode>() != null || character == Pawn)
            {
                return false;
            }

            return isValidCollision;
        } );

        return !willCollide;
    }

    private bool CanInvincibilityEnd()
    {
        bool result = (Time.time - timeSinceInvincible) > invincibilityDuration && Pawn.Invincible;

        return result;
    }
    
    #endregion
    
    #region Attacking

    /// <summary>
    /// Starts the combo at clip 0, eases the camera toward the first clip's offset and announces
    /// clip 0 through OnAttack. With the jet gloves upgrade the first attack per airtime also
    /// zeroes vertical motion and gravity and starts hovering; canUseJetGloves comes back on
    /// landing.
    /// </summary>
    private void BeginAttack()
    {
        Pawn.BeginAttack();

        currentAttackState = eAttackState.Attacking;
        attackTimer = Time.time;

        currentAttackClip = 0;
        attackResetRequested = false;
        if(followCamera.TargetXOffset > GetAttackCameraOffset(attackCameraOffset1)) {
            followCamera.TargetXOffset = GetAttackCameraOffset(attackCameraOffset1);
        }
        followCamera.OffsetSmoothTimeX = attackOffsetTime;

        if(OnAttack != null)
        {
            OnAttack(currentAttackClip);
        }

        Pawn.SoundEffects.Play(eSoundTypes.BeginAttackVO);
        PlayCurrentAttackClipEffects();

        if(IsUpgradeUnlocked(eGameDatabaseUpgrades.upgrade_jetgloves.ToString()) && canUseJetGloves)
        {
            Pawn.Velocity = new Vector2(Pawn.Velocity.x, 0);
            Pawn.Movement.VelocityChange = new Vector2(Pawn.Movement.VelocityChange.x, 0);
            Pawn.GravityScale = JetGlovesGravityScale;
            hovering = true;

            canUseJetGloves = false;
        }
    }

    /// <summary>
    /// Plays the current clip's animation and wind-up sound; with extendo punch it also spawns the
    /// punch effect at the pawn plus the upgrade's offset, starting with the pawn's current
    /// velocity.
    /// </summary>
    private void PlayCurrentAttackClipEffects() {
        PawnAs<AnimatedCharacterPawn>().PlayAnimation(attackSequencer.AttackClips[currentAttackClip].AttackAnimation, attackSequencer.AttackClips[currentAttackClip].AttackAnimationSpeed);
        Pawn.SoundEffects.Play(attackSequencer.AttackClips[currentAttackClip].AttackWindSound);

        if(IsUpgradeUnlocked(eGameDatabaseUpgrades.upgrade_extendopunch.ToString()))
        {
            AttackClip attackClip = attackSequencer.AttackClips[currentAttackClip];
            GameObject extendoPunchObject = FactoryDatabase.Instance.RequestObjectFromFactory(attackClip.ExtendoPunchEffect, true);
            extendoPunchObject.transform.position = (Vector3)(MathUtilities.ToVector2(Pawn.transform.position) + upgradeData.ExtendoPunchSpawnOffset);
            Effect extendoEffect = extendoPunchObject.GetComponent<Effect>();
            extendoEffect.Play();

            extendoPunchObject.GetComponent<FollowTarget>().StartingVelocity = Pawn.RigidBody.velocity;
        }
    }

    private void ResetAttack()
    {
        if(Pawn.IsGrounded)
        {
            attackResetRequested = true;
        }
    }

    /// <summary>
    /// Ends an attack: the pawn falls if airborne, and with the jet gloves upgrade gravity returns
    /// and hovering stops. The gloves recharge here only when grounded.
    /// </summary>
    private void OnAttackEnd()
    {
        if(!Pawn.IsGrounded)
        {
            Pawn.Fall();
        }

        Pawn.EndAttack();
        if(IsUpgradeUnlocked(GameDatabase.Instance.GetUpgrade(eGameDatabaseUpgrades.upgrade_jetgloves).ID))
        {
            Pawn.GravityScale = 1;
            hovering = false;
        }

        if(Pawn.IsGrounded)
        {
            canUseJetGloves = true;
        }
    }

    #endregion

    #region Jumping

    /// <summary>
    /// Stamps timeAtLastJump so Update skips the landing check on this frame. In the air past the
    /// grace window this becomes a double jump at the upgrade's height; within the window or on the
    /// ground it is a normal jump.
    /// </summary>
    private void Jump()
    {
        timeAtLastJump = Time.time;

        if(
            !Pawn.IsGrounded &&
            !((Time.time - timeSinceLastGrounded) < jumpNotOnGroundDuration))
        {
            Pawn.Jump(upgradeData.DoubleJumpHeight);
            hasDoubleJumped = true;
        }
        else
        {
            Pawn.Jump();
            hasJumped = true;
        }

        hasQuickFallen = false;
        wasInternalJump = true;
        // The jump voice line is skipped while the most recent sound effect is still playing.
        if(!Pawn.SoundEffects.IsMostRecentPlaying()){
            Pawn.SoundEffects.Play(eSoundTypes.JumpVO);
        }
    }

    /// <summary>
    /// Blocks jumps under a ceiling. First a box the size of the pawn, raised by half its height
    /// plus 0.2, looks for ceilingMask colliders other than dead characters and pickups. Otherwise
    /// three short rays at the front edge detect a ledge corner: the diagonal up-forward ray above
    /// the head hits while the forward rays at the pivot and at head height are clear.
    /// </summary>
    private bool CheckForCeiling()
    {
        Collider2D aboveCollider = Physics2D.OverlapBox(Pawn.transform.position + Vector3.up * Pawn.InitialSize.y * 0.5f + Vector3.up * 0.2f, Pawn.InitialSize, 0.0f, ceilingMask);

        //Detect if head is touching ground on both sides
        if(aboveCollider != null)
        {
            CharacterPawn character = aboveCollider.GetComponent<CharacterPawn>();
            if((character != null && character.IsDead) || aboveCollider.GetComponent<Pickup>() != null)
            {
                return false;
            }

            return true;
        }
        else
        {
            Vector3 position_1 = Pawn.transform.position + Vector3.up * Pawn.InitialSize.y + (Vector3.up * 0.2f);
            position_1.x += Pawn.InitialSize.x * 0.5f;
            bool col_1 = Physics2D.Raycast(position_1,
            new Vector2(Mathf.Cos(45.0f * Mathf.Deg2Rad), Mathf.Sin(45.0f * Mathf.Deg2Rad)),
            0.2f, ceilingMask);

            Vector3 position_2 = Pawn.transform.position;
            position_2.x += Pawn.InitialSize.x * 0.5f;
            bool col_2 = Physics2D.Raycast(position_2, Vector2.right, 0.2f, ceilingMask);

            Vector3 position_3 = Pawn.transform.position + Vector3.up * Pawn.InitialSize.y;
            position_3.x += Pawn.InitialSize.x * 0.5f;
            bool col_3 = !Physics2D.Raycast(position_3, new Vector2(1, 0), 0.2f, ceilingMask);

            if(col_1 && !col_2 && col_3)
                return true;
        }

        return false;
    }

    /// <summary>
    /// The first jump needs the ground or the grace window, and the second needs the jet boots
    /// upgrade and no double jump yet. Walking off an edge without jumping leaves only the jet
    /// boots jump once the grace window passes.
    /// </summary>
    private bool CanJump()
    {
        if(CheckForCeiling())
        {
            return false;
        }

        if(!hasJumped)
        {
            if(Pawn.IsGrounded || (Time.time - timeSinceLastGrounded) < jumpNotOnGroundDuration)
            {
                return true;
            }
        }

        if(!hasDoubleJumped && IsUpgradeUnlocked(GameDatabase.Instance.GetUpgrade(eGameDatabaseUpgrades.upgrade_jetboots).ID))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// timeSinceLastGrounded still holds the last grounded frame here, because Update refreshes it
    /// after the landing transitions run. Leaving ground at 3.0 s and landing at 5.5 s gives 2.5 s,
    /// above the default 2 s, so the voice line plays.
    /// </summary>
    private void Land()
    {
        Pawn.Land();

        float timeSinceLastLand = Time.time - timeSinceLastGrounded;
        if(timeSinceLastLand > timeInAirToPlayLandVO)
        {
            Pawn.SoundEffects.Play(eSoundTypes.LandVO);
        }

        // A landing after a quick fall is hard: it can set a fixed horizontal speed and raises
        // onHardLanding; other landings raise onSoftLanding.
        if(hasQuickFallen)
        {
            if(useQuickfallHorizontalLandingSpeed)
            {
                Pawn.Velocity = new Vector2(quickFallHorizontalLandingSpeed, Pawn.Velocity.y);
            }

            hasQuickFallen = false;

            onHardLanding.Invoke();
        }
        else
        {
            onSoftLanding.Invoke();
        }

        hasJumped = false;
        hasDoubleJumped = false;
    }
    #endregion
    
    #region Quick Fall

    /// <summary>
    /// Enter the quick fall state.
    /// </summary>
    private void OnQuickFall()
    {
        quickFallStartTime = Time.time;
        Pawn.GravityScale = 0;
        Pawn.Velocity = new Vector2(Pawn.Velocity.x, 0);

        Pawn.BeginQuickFall();
        if (UnityEngine.Random.Range(0.0f, 1.0f) < quickfallVOFrequency && GameManager.SelectedLevel != eGameDatabaseLevels.level_tutorial) {
            controllerSoundPlayer.Play(eSoundTypes.TutorialDiveVO);
        }
    }
    #endregion

    #region Helpers

    /// <summary>
    /// Checks if the current state can transition to the desired state.
    /// </summary>
    /// <returns>The change state.</returns>
    private bool CanChangeState(eState desiredState)
    {
        if(!isControllerActive)
        {
            return false;
        }

        if(fsm.CurrentState == eState.Sliding)
        {
            if(desiredState == eState.Running || desiredState == eState.Idling)
            {
                return false;
            }

            return WouldSlideEndCollide();
        }

        bool delayOver = Time.time - timeAtLastForcedJump > delayToAllowQuickfallOnForcedJump;
        if(desiredState == eState.QuickFalling && !wasInternalJump && !delayOver)
        {
            return false;
        }

        if(fsm.CurrentState == eState.Attacking)
        {
            if(desiredState == eState.Running || desiredState == eState.Idling)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Hits are ignored while control is off, which includes the recovery after a previous hit.
    /// </summary>
    private void OnDamage(DamageData damageData)    // The pawn has received damage.
    {
        if (!isControllerActive) {
            return;
        }    
        // With armor and charges left, the hit is absorbed: invincibility starts, a charge is
        // spent, the icon and a shield effect attached to the pawn show it, and the handler
        // returns early. The last charge removes the icon and restores full damage intake.
        if(upgradeData.ChargingShieldProtectionCount > 0)
        {
            if(IsUpgradeUnlocked(eGameDatabaseUpgrades.upgrade_armor.ToString()))
            {
                SetInvincibility(true);
                upgradeData.ChargingShieldProtectionCount--;
                chargingShieldIcon.SetProtectionCount(upgradeData.ChargingShieldProtectionCount);
                chargingShieldIcon.ActivateFlashing();
                Pawn.LastDamageID = -1;
                Pawn.UseDeathFalloffOverride = false;
                GameObject shieldParticleObject = FactoryDatabase.Instance.RequestObjectFromFactory(upgradeData.ChargingShieldParticle, true);
                Effect shieldParticle = shieldParticleObject.GetComponent<Effect>();
                shieldParticle.transform.position = Pawn.PawnCollider.bounds.center;
                shieldParticle.transform.parent = Pawn.transform;
                shieldParticle.Play();
                controllerSoundPlayer.Play(eSoundTypes.ChargingShieldEffect);

                if(upgradeData.ChargingShieldProtectionCount == 0)
                {
                    chargingShieldIcon.ReturnToPool();
                    Pawn.DamageReceivingScale = 1;
                }

                return;
            }
        }

        // An unabsorbed hit takes control away until Update restores it after InactivetimeAfterHit
        // seconds, stops the pawn and restores gravity.
        Pawn.UseDeathFalloffOverride = true;

        isControllerActive = false;
        isInactiveFromHit = true;
        timeSinceDeactivated = Time.time;
        hasQuickFallen = false;
        Pawn.Velocity = Vector2.zero;
        Pawn.LastDamageID = 0;
        Pawn.GravityScale = 1.0f;

        onDamaged.Invoke();

        
        SetInvincibility(true);

        DropCoins();

        if(OnDamageEvent != null)
        {
            OnDamageEvent();
        }
        // Velocity was zeroed above, so ChangeStateToRunOrIdling picks Idling here.
        if(fsm.CurrentState == eState.Sliding || fsm.CurrentState == eState.Attacking || fsm.CurrentState == eState.QuickFalling)
        {
            ChangeStateToRunOrIdling();
        }
    }

    private bool IsUpgradeUnlocked(string upgradeID)
    {
        return info.GetPlayerProfile().GetData().Upgrades.ContainsKey(upgradeID);
    }

    private bool IsPowerupUnlocked(string powerupID)
    {
        return info.Powerups.ContainsKey(powerupID);
    }

    /// <summary>
    /// Loses the base coin count, scaled by the security pockets multiplier, but never more than
    /// the coins collected. Example: 5 coins times 0.4 rounds to 2, and with only 1 coin collected
    /// just 1 is lost and spawned.
    /// </summary>
    private void DropCoins()
    {
        if(GameManager.ActiveGameMode == null || GameManager.ActiveGameMode.LevelScoring == null)
        {
            return;
        }
      
        int collectedCoinCount = GameManager.ActiveGameMode.LevelScoring.CollectedCoinCount;
        int dropCoinsAmount = coinsLost;
        if (IsUpgradeUnlocked(GameDatabase.Instance.GetUpgrade(eGameDatabaseUpgrades.upgrade_securitypockets).ID))
        {
            dropCoinsAmount = Mathf.RoundToInt(coinsLost * upgradeData.SecurityPocketsCoinLossAmount);
        }

        int coinsToLose = Mathf.Min(collectedCoinCount, dropCoinsAmount);
        GameManager.ActiveGameMode.LevelScoring.CollectedCoinCount -= coinsToLose;
        
        if(coinsToLose > 0)
        {
            controllerSoundPlayer.Play(eSoundTypes.CoinLoss);
        }
        
        for(int i = 0; i < coinsToLose; ++i)
        {
            GameObject coinObject = FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.CoinPickup, true);
            CoinPickup coinPickup = coinObject.GetComponent<CoinPickup>();
            Rigidbody2D body = coinPickup.PickupRigidbody;
            Collider2D collider = coinPickup.PickupCollider;

            // Dropped coins start with their collider off and a dynamic body, so they fly free of
            // the pawn.
            body.bodyType = RigidbodyType2D.Dynamic;
            collider.enabled = false;

            // Each coin is thrown at a random angle from straight up within coinLossAngleRange
            // degrees; at 30 degrees the impulse direction is about (0.5, 0.866) times
            // coinLossForce.
            float angleOffset = UnityEngine.Random.Range(-coinLossAngleRange, coinLossAngleRange) * Mathf.Deg2Rad;
            Vector2 force = new Vector2(Mathf.Sin(angleOffset), Mathf.Cos(angleOffset)) * coinLossForce;

            coinObject.transform.position = Pawn.transform.position;
            body.AddForce(force, ForceMode2D.Impulse);
            body.AddTorque(coinRotationForce, ForceMode2D.Impulse);
        }
    }

    private void Run()
    {
        Pawn.Run();
    }

    private void Idle()
    {
        Pawn.Idle();
    }

    /// <summary>
    /// Restores normal speed and camera offset before choosing the state, so every exit from an
    /// attack, slide or hit ends the attack camera framing. A horizontal velocity of about zero
    /// selects Idling, anything else Running.
    /// </summary>
    private void ChangeStateToRunOrIdling()
    {
        Pawn.Movement.HorizontalVelocity = this.Pawn.Movement.MaxHorizontalVelocity;  
        followCamera.TargetXOffset = normalCameraOffset;
        followCamera.OffsetSmoothTimeX = normalOffsetTime;

        if(Mathf.Approximately(Pawn.Velocity.x, 0))
        {
            fsm.Advance(eState.Idling);
        }
        else
        {
            fsm.Advance(eState.Running);
        }
    }

    private void PlayRunOrIdle()
    {
        if(Mathf.Approximately(Pawn.Velocity.x, 0))
        {
            Idle();
        }
        else
        {
            Run();
        }
    }
    #endregion
}
