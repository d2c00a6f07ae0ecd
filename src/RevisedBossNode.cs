/*
 * Runs a boss fight that scrolls through chunks of tilemaps: each frame Update holds the boss's
 * parent at a set height above the tilemap ground, spawns the next tilemap flush against the
 * current one as the boss nears its right edge, and deactivates the previous one once the boss is
 * far past it. Damage counts only while crashed; when health falls to the next value in
 * healthToNextChunk the crash ends and AdvanceFight queues the current chunk's transition chunk,
 * followed by the next level chunk. BeginTransition and BossTransitionComplete bracket the
 * transition, pausing spawning and despawning between them. Other public methods forward to
 * animation, sound and camera zoom, or start easing coroutines.
 */
using UnityEngine;
using System.Collections;
using CreativeSpore.SuperTilemapEditor;

public class RevisedBossNode : MonoBehaviour
{
    #region Fields
    [Header("References")]
    [SerializeField] private GameAnimation characterAnimationController;
    [SerializeField] private DamageNode damageNode;
    [SerializeField] private Transform movementNode;
    [SerializeField] private SoundPlayer soundPlayer;
    [SerializeField] private AudioSource hoverSound;
    [SerializeField] private PlayerBossVO tauntPlayer;

    [Header("Levels")]
    [SerializeField] private LevelChunk[] levelChunks;
    [SerializeField] private AnimationClip transitionAnimation;
    [SerializeField] private AnimationClip defeatedAnimation;
    [SerializeField] private AnimationClip hurtAnimation;

    /// <summary>
    /// Spawn trigger: the boss's distance to the current tilemap's right edge must fall below this.
    /// </summary>
    [SerializeField] private float distanceToSpawnNextTilemap = 10.0f;
    /// <summary>
    /// Despawn trigger: with 26 and the previous tilemap's edge at x=40, it is deactivated once the
    /// boss passes x=66.
    /// </summary>
    [SerializeField] private float distanceToDespawnPreviousTilemap = 26f;
    /// <summary>
    /// Thresholds read in order via currentHealthLevel; with maxHealth 100 and {66, 33, 0}, the hit
    /// taking health to 66 or below advances the fight, then 33 is checked.
    /// </summary>
    [SerializeField] private float[] healthToNextChunk;
    private int currentHealthLevel = 0;

    [Header("Health")]
    [SerializeField] private float maxHealth = 100.0f;
    [SerializeField] private float durationOfCrash = 1.0f;
    private float health = 100.0f;

    /// <summary>
    /// Height above the ground added on top of initialOffsetHeight; eased by
    /// InterpolateHeightOffset and returned to 0 when a crash ends.
    /// </summary>
    private float heightOffGroundOffset = 0.0f;
    //The inital height difference between the Boss Rig and the first tilemap
    //This distance is used as the base for the boss' height off the ground
    private float initialOffsetHeight = 0.0f;
    /// <summary>
    /// Used only by PlayAnimationWithCustomTimeScale; each PlayAnimationClip call resets it to 1.
    /// </summary>
    private float customAnimationTimescale = 1.0f;

    private Vector3 startLocalPosition;
    [SerializeField] private Animation animationPlayer;

    private float defaultInterpolationSpeed = 0.5f;
    /// <summary>
    /// Starts at 1 because Start already shows tilemap 0; after a wrap it indexes queuedChunk,
    /// which becomes currentChunk at the next spawn.
    /// </summary>
    private int nextTilemapIndex = 1;
    private float zoomSpeed = 1.0f;
    private LevelChunk currentChunk;
    private LevelChunk previousChunk;
    /// <summary>
    /// The next spawn draws from this; it then becomes currentChunk and the old one previousChunk.
    /// </summary>
    private LevelChunk queuedChunk;
    /// <summary>
    /// Chunk queued when the current one runs out; starts at 0 and only AdvanceFight raises it, so
    /// chunk 0 repeats until then.
    /// </summary>
    private int nextLevelChunkIndex;
    private Tilemap currentTilemap;
    private Tilemap previousTilemap;
    private bool dontSpawn = false;
    private float offsetHeight = 0.0f;
    private bool crashed = false;
    private bool battleHasBegun;
    /// <summary>
    /// Set by BeginTransition and cleared by BossTransitionComplete; while true, Update neither
    /// spawns nor despawns.
    /// </summary>
    private bool transitioning;

    private OnEventDelegate onDamageEvent;
    private static OnEventDelegate onDeathEvent;
    private OnEventDelegate onBossDefeated;
    private OnEventDelegate onBossTransitionComplete;
    private OnEventDelegate onBossTransitionBegin;
    private OnEventDelegate onBossCrashed;
    private OnEventDelegate onBossCrashEnded;
    #endregion

    #region Properties
    public Transform MovementNode
    {
        get
        {
            return movementNode;
        }
    }

    public float DistanceToSpawnNextTilemap
    {
        get
        {
            return distanceToSpawnNextTilemap;
        }
        set
        {
            distanceToSpawnNextTilemap = value;
        }
    }

    public float DistanceToDespawnPreviousTilemap
    {
        get
        {
            return distanceToDespawnPreviousTilemap;
        }
        set
        {
            distanceToDespawnPreviousTilemap = value;
        }
    }

    public float MaxHealth
    {
        get
        {
            return maxHealth;
        }
    }

    public float Health
    {
        get
        {
            return health;
        }
    }

    public float DurationOfCrash
    {
        get
        {
            return durationOfCrash;
        }
        set
        {
            durationOfCrash = value;
        }
    }

    public OnEventDelegate OnDamagedEvent
    {
        get
        {
            return onDamageEvent;
        }
        set
        {
            onDamageEvent = value;
        }
    }

    public static OnEventDelegate OnDeathEvent
    {
        get
        {
            return onDeathEvent;
        }
        set
        {
            onDeathEvent = value;
        }
    }

    public OnEventDelegate OnBossDefeated
    {
        get
        {
            return onBossDefeated;
        }
        set
        {
            onBossDefeated = value;
        }
    }

    public OnEventDelegate OnBossTransitionComplete
    {
        get
        {
            return onBossTransitionComplete;
        }
        set
        {
            onBossTransitionComplete = value;
        }
    }

    public OnEventDelegate OnBossTransitionBegin
    {
        get
        {
            return onBossTransitionBegin;
        }
        set
        {
            onBossTransitionBegin = value;
        }
    }

    public OnEventDelegate OnBossCrashed
    {
        get
        {
            return onBossCrashed;
        }
        set
        {
            onBossCrashed = value;
        }
    }

    public OnEventDelegate OnBossCrashEnded
    {
        get
        {
            return onBossCrashEnded;
        }
        set
        {
            onBossCrashEnded = value;
        }
    }

    public bool Crashed
    {
        get
        {
            return crashed;
        }
    }

    public bool BattleHasBegun
    {
        get
        {
            return battleHasBegun;
        }
    }
    #endregion

    #region Methods
    void Start()
    {
        // Damage reaches OnDamageApplied through this; the Hurt callback returns to Idle.
        damageNode.OnDamageAppliedEvent += OnDamageApplied;
        characterAnimationController.AddOnAnimationCompleteCallback(eAnimations.Hurt, PlayIdleAnimation);

        startLocalPosition = movementNode.localPosition;
        // Everything starts at the first chunk's first tilemap, placed at the origin, so previous
        // and current are one map until the first spawn.
        currentChunk = levelChunks[0];

        previousChunk = currentChunk;
        queuedChunk = currentChunk;
        currentTilemap = currentChunk.Tilemaps[0];
        currentTilemap.transform.position = Vector3.zero;
        currentTilemap.gameObject.SetActive(true);
        previousTilemap = currentTilemap;
        // With the parent at y=5 and 1-unit cells this is 4, the gap kept above the ground.
        initialOffsetHeight = transform.parent.position.y - currentTilemap.CellSize.y;
        health = maxHealth;
    }

    void OnEnable()
    {
        GameMode.OnGameBegin += OnGameBegin;
    }

    void OnDisable()
    {
        GameMode.OnGameBegin -= OnGameBegin;

        damageNode.OnDamageAppliedEvent -= OnDamageApplied;
        characterAnimationController.RemoveOnAnimationCompleteCallback(eAnimations.Hurt, PlayIdleAnimation);
        // DefeatBoss reaches this by disabling the component, which stops the hover sound and any
        // clip.
        OnLevelComplete();
        animationPlayer.Stop();
    }

    void Update()
    {
        // Idle fallback, which also covers a Hurt whose completion callback PlayAnimation has
        // cleared.
        if (!characterAnimationController.IsPlaying())
            characterAnimationController.PlayAnimation(eAnimations.Idle, 1.0f, 0);

        if (!animationPlayer.isPlaying)
            dontSpawn = false;

        PlaceBossAtCorrectHeightOffGround();

        //Calculates the distance from the maximum bounds of the current tilemap
        if (nextTilemapIndex < currentChunk.Tilemaps.Length)
        {
            float distanceToEnd = DetermineDistanceFromMaximumBound(currentTilemap);

            //Prevents spawning the same tilemap multiple times consequtively.
            //This can happen before the BossNode has a chance to move away from the spawn point that is triggered.
            bool firstTilemapIsNext = Mathf.Abs(DetermineDistanceFromMaximumBound(previousTilemap)) < distanceToSpawnNextTilemap;
            bool lastSpawnedWasNext = previousTilemap == currentChunk.Tilemaps[nextTilemapIndex];
            bool alreadySpawned = firstTilemapIsNext && lastSpawnedWasNext;

            if (distanceToEnd < distanceToSpawnNextTilemap && !transitioning && !alreadySpawned)
            {
                previousChunk = currentChunk;
                // The queued chunk becomes current before indexing, so after a wrap index 0 picks
                // the new chunk's first tilemap.
                currentChunk = queuedChunk;
                previousTilemap = currentTilemap;
                currentTilemap = currentChunk.Tilemaps[nextTilemapIndex];
                nextTilemapIndex++;

                // Once the chunk is used up and levelChunks[nextLevelChunkIndex] exists, spawning
                // moves to that chunk; e.g. after AdvanceFight, a one-tilemap transition chunk is
                // followed by levelChunks[1].
                if (nextTilemapIndex >= currentChunk.Tilemaps.Length && nextLevelChunkIndex < levelChunks.Length)
                {
                    nextTilemapIndex = 0;
                    queuedChunk = levelChunks[nextLevelChunkIndex];
                }

                currentTilemap.gameObject.SetActive(true);
                PlaceTilemap(previousTilemap, currentTilemap);
            }
        }

        float maxBound = previousTilemap.transform.position.x + previousTilemap.MapBounds.max.x;
        float distance = transform.position.x - maxBound;
        if(distance > distanceToDespawnPreviousTilemap && !transitioning)
        {
            //Despawn the chunk when the boss is a certain distance away from it
            previousTilemap.gameObject.SetActive(false);
        }
    }

    public void BeginBattle()
    {
        if (GameManager.SelectedCharacter == eGameDatabaseCharacters.character_kiddanger)
            soundPlayer.Play(eSoundTypes.BossIntroductionKidDangerVO);
        else
            soundPlayer.Play(eSoundTypes.BossIntroductionCaptainManVO);

        // The taunt follows the intro only when a taunt player is assigned.
        if(tauntPlayer != null)
        {
            StartCoroutine(IntroFinished());
        }

        battleHasBegun = true;
    }

    public IEnumerator IntroFinished()
    {
        // Polls each frame until the sound player's most recent sound stops.
        yield return new WaitWhile(() => soundPlayer.IsMostRecentPlaying());
        tauntPlayer.PlayerTauntBoss();
    }

    public void ReturnToOrigin(float speed)
    {
        // Eases movementNode over speed seconds to the point startLocalPosition maps to in this
        // object's space.
        StartCoroutine(InterpolateTarget(new InterpolationFields() { offset = startLocalPosition, movementTarget = movementNode, target = transform, interpolationSpeed = speed }));
    }

    public void InterpolateHeight(float height)
    {
        //Stops any interpolation on the previous intended height before moving onto the new one
        StopCoroutine("InterpolateHeightOffset");
        // Eases heightOffGroundOffset to height over defaultInterpolationSpeed seconds.
        StartCoroutine(InterpolateHeightOffset(height, defaultInterpolationSpeed));
    }

    public void SetInterpolationSpeed(float speed)
    {
        defaultInterpolationSpeed = speed;
    }

    public void MoveCameraNodeToTarget(Transform target)
    {
        // Moves this object's parent, not this object.
        StartCoroutine(InterpolateTarget(new InterpolationFields() { offset = Vector3.zero, movementTarget = transform.parent, target = target, interpolationSpeed = defaultInterpolationSpeed }));
    }

    public void PlayAnimation(eAnimations animation)
    {
        characterAnimationController.PlayAnimation(animation, 1.0f, 0);
        // Clearing callbacks also drops the Hurt-to-Idle callback from Start whenever Hurt is
        // played here.
        characterAnimationController.RemoveAllOnAnimationCompleteCallbacks(animation);
    }

    public void PlayAnimationIfNotPlaying(string animation)
    {
        // Enum.Parse throws for a name that is not an eAnimations member.
        eAnimations enumAnim = (eAnimations)System.Enum.Parse(typeof(eAnimations), animation);
        // Repeated calls with the current animation neither restart it nor replay the attack
        // sound.
        if (characterAnimationController.CurrentAnim != enumAnim)
        {
            characterAnimationController.PlayAnimation(enumAnim, 1.0f, 0);
            characterAnimationController.RemoveAllOnAnimationCompleteCallbacks(enumAnim);

            if (enumAnim == eAnimations.Attack)
            {
                soundPlayer.PlayOneShot(eSoundTypes.Attack);
            }
        }
    }

    public void PlayAnimationReversed(eAnimations animation)
    {
        // Rate -1 from the last frame plays the animation backwards.
        characterAnimationController.PlayAnimation(animation, -1.0f, characterAnimationController.GetAnimationFrameCount(animation));
        characterAnimationController.RemoveAllOnAnimationCompleteCallbacks(animation);
    }

    public void PlayAnimationWithCustomTimeScale(eAnimations animation)
    {
        characterAnimationController.PlayAnimation(animation, customAnimationTimescale, 0);
        characterAnimationController.RemoveAllOnAnimationCompleteCallbacks(animation);
    }

    public void StopAnimation(eAnimations animation)
    {
        characterAnimationController.StopAnimation(animation, -1.0f);
    }

    public void PlayAnimationOnCompleteOfCurrentAnimation(eAnimations animation)
    {
        characterAnimationController.AddOnAnimationCompleteCallback(characterAnimationController.CurrentAnim, () => { characterAnimationController.PlayAnimation(animation, 1.0f, 0); });
    }

    public void StopAllAnimations()
    {
        characterAnimationController.StopAllAnimations();
    }

    public void SetCustomAnimationTimeScale(float timescale)
    {
        customAnimationTimescale = timescale;
    }

    public void PlayAnimationClip(AnimationClip clip)
    {
        // Ignored once disabled, e.g. after DefeatBoss; StopAll halts other clips on
        // animationPlayer.
        if (enabled)
        {
            animationPlayer.Play(clip.name, PlayMode.StopAll);
            customAnimationTimescale = 1f;
            dontSpawn = false;
        }
    }

    public void PlayAnimationClip(string clipName)
    {
        if (enabled)
        {
            animationPlayer.Play(clipName, PlayMode.StopAll);
            customAnimationTimescale = 1f;
            dontSpawn = false;
        }
    }

    public void DefeatBoss()
    {
        if (OnBossDefeated != null)
            OnBossDefeated();

        enabled = false;
    }

    public void SetTimeScale(float timeScale)
    {
        // Global, so it also scales every Time.deltaTime and WaitForSeconds coroutine here.
        Time.timeScale = timeScale;
    }

    public void AdvanceFight()
    {
        // Already queued, so a second call cannot advance twice.
        if (queuedChunk == currentChunk.TransitionChunk)
            return;

        float distanceToEnd = DetermineDistanceFromMaximumBound(previousTilemap);

        // Positive means the boss has not passed the previous tilemap's edge and the current one
        // was spawned ahead; it is hidden and current reverts, so the transition chunk attaches
        // behind the boss's map.
        if(distanceToEnd > 0)
        {
            currentTilemap.gameObject.SetActive(false);
            currentChunk = previousChunk;
            currentTilemap = previousChunk.Tilemaps[previousChunk.Tilemaps.Length - 1];
        }

        queuedChunk = currentChunk.TransitionChunk;
        // Raising nextLevelChunkIndex makes the next levelChunks entry follow the transition
        // chunk.
        nextTilemapIndex = 0;

        nextLevelChunkIndex++;
    }

    public void BossTransitionComplete(Transform triggerPosition)
    {
        // A -1 ID stops here; it is reset to -1 below, so a repeat call waits for a new damage ID.
        if (damageNode.LastDamageID == -1)
        {
            return;
        }

        if (OnBossTransitionComplete != null) { OnBossTransitionComplete(); }

        RaycastHit2D hit = Physics2D.Raycast(triggerPosition.position, Vector2.down, 5f, LayerMask.GetMask("Default"));
        // A quarter cell down, 0.25 units for 1-unit cells, so the point lies inside the ground
        // tile.
        hit.point += Vector2.down * currentTilemap.CellSize.y * 0.25f;
        // Adds the ground row in units to offsetHeight: row 2 with 1-unit cells places later
        // tilemaps 2 units higher.
        offsetHeight = BrushUtil.GetGridY(currentTilemap.transform.InverseTransformPoint(hit.point), currentTilemap.CellSize) * currentTilemap.CellSize.y + offsetHeight;
        PlaceBossAtCorrectHeightOffGround();

        damageNode.LastDamageID = -1;
        
        transitioning = false;
    }

    public void BeginTransition()
    {
        if (OnBossTransitionBegin != null)
            OnBossTransitionBegin();

        // Pulls movementNode back over 0.5 seconds while the transition clip plays.
        ReturnToOrigin(0.5f);
        PlayAnimationClip(transitionAnimation);

        transitioning = true;
    }

    public void SetFollowSpeed(float speed)
    {
        ((BossGameMode)GameManager.ActiveGameMode).SetFollowSpeed(speed);
    }

    public void SetZoomSpeed(float speed)
    {
        zoomSpeed = speed;
    }

    public void Zoom(float targetZoom)
    {
        StartCoroutine(ZoomCamera(targetZoom, zoomSpeed));
    }

    public void Crash()
    {
        if (crashed)
            return;

        PlayAnimation(eAnimations.Hurt);
        // EndCrash ends it after durationOfCrash seconds unless a threshold hit does first.
        StartCoroutine(EndCrash(durationOfCrash));

        crashed = true;
        damageNode.AllowHurt = true;
        OnBossCrashed();
    }

    public void PlaySound(eSoundTypes sound)
    {
        soundPlayer.Play(sound);
    }

    private void OnLevelComplete()
    {
        if (hoverSound != null)
        {
            hoverSound.Stop();
            hoverSound.clip = null;
        }
    }

    private void OnGameBegin()
    {
        if (hoverSound != null)
            hoverSound.Play();
    }

    private void OnDamageApplied(float damage, Vector2 direction)
    {
        // No damage once dead, with the transition chunk queued, or while inside it.
        if (health <= 0 || queuedChunk == currentChunk.TransitionChunk || currentChunk == previousChunk.TransitionChunk)
            return;

        if (!crashed)
            return;

        health -= damage;

        // Ends the crash early: StopAllCoroutines cancels the pending EndCrash and every other
        // running coroutine before height eases back to 0.
        if (health <= healthToNextChunk[currentHealthLevel])
        {
            StopAllCoroutines();
            StopCoroutine("InterpolateHeightOffset");
            StartCoroutine(InterpolateHeightOffset(0.0f, defaultInterpolationSpeed));

            crashed = false;
            damageNode.AllowHurt = false;

            OnBossCrashEnded();

            PlayAnimationClip(hurtAnimation);

            AdvanceFight();

            currentHealthLevel++;
        }

        // A lethal hit plays the defeated clip; any other plays the Hurt frame animation.
        if (health <= 0)
        {
            if (onDeathEvent != null)
            {
                onDeathEvent();
            }

            PlayAnimationClip(defeatedAnimation);
        }
        else
        {
            if (OnDamagedEvent != null)
                OnDamagedEvent();

            PlayAnimation(eAnimations.Hurt);
        }
    }

    private void PlayIdleAnimation()
    {
        characterAnimationController.PlayAnimation(eAnimations.Idle, 1.0f, 0);
    }

    private void PlaceTilemap(Tilemap left, Tilemap right)
    {
        float maxBound = (left.transform.position.x + left.MapBounds.max.x);
        float minBound = right.MapBounds.min.x;
        // Puts right's minimum X bound on left's world edge: left at x=0 with max.x 20 and right's
        // min.x -2 places right at x=22.
        float targetPosition = maxBound - minBound;

        right.transform.position = new Vector3(targetPosition, offsetHeight, left.transform.position.z);
    }

    private void PlaceBossAtCorrectHeightOffGround()
    {
        RaycastHit2D hitDown = Physics2D.Raycast(transform.parent.position, Vector2.down, 15, LayerMask.GetMask("Default"));
        //Testing for a Tilemap being hit by checking for the SuperTilemapEditor namespace in the components of the collider.
        if (hitDown.collider != null && hitDown.collider.GetComponent<CreativeSpore.SuperTilemapEditor.TilemapChunk>() != null)
        {
            // Ground at 2, initialOffsetHeight 4 and offset 1.5 give y=7.5; with no tilemap hit
            // within 15 units the height is unchanged.
            transform.parent.position = new Vector3(transform.parent.position.x, hitDown.point.y + initialOffsetHeight + heightOffGroundOffset, transform.parent.position.z);
        }
    }

    //Since the boss node is parented as child of the tilemaps, so we can modify its height, the
    //distance to the edge needs to take that into consideration by moving the distance calculation to the Camera node.
    private float DetermineDistanceFromMaximumBound(Tilemap tilemap)
    {
        //Gets the position of the tilemaps' edge that spawns the next tilemap

        float maxBound = tilemap.transform.position.x + tilemap.MapBounds.max.x;
        //Distance between the boss and the edge where the next tilemap would spawn
        float distance = maxBound - transform.position.x;

        // Tilemap at x=10 with max.x 20 and the boss at x=25 gives 5; negative once the boss
        // passes.
        return distance;
    }

    private IEnumerator InterpolateTarget(InterpolationFields fields)
    {
        bool moveToTarget = true;
        // Start captured once, target recomputed each frame, so a moving target is followed.
        Vector3 originalPosition = fields.movementTarget.position;

        float currentTime = 0;
        while (moveToTarget)
        {
            currentTime += Time.deltaTime;

            Vector3 targetPosition = fields.target.TransformPoint(fields.offset);
            // interpolationSpeed is a duration in seconds; 0 reaches the target on the first
            // frame.
            Vector3 newPosition = Vector3.Lerp(originalPosition, targetPosition, Mathf.Clamp01(currentTime / fields.interpolationSpeed));

            fields.movementTarget.position = newPosition;

            if (currentTime >= fields.interpolationSpeed)
            {
                moveToTarget = false;
            }

            yield return null;
        }

        fields.movementTarget.position = fields.target.TransformPoint(fields.offset);
    }

    private IEnumerator InterpolateHeightOffset(float target, float timeTo)
    {
        float currentTime = 0;
        float startValue = heightOffGroundOffset;

        // With timeTo 0 the loop never runs and the offset is unchanged.
        while (currentTime < timeTo)
        {
            currentTime += Time.deltaTime;

            heightOffGroundOffset = Mathf.Lerp(startValue, target, Mathf.Clamp01(currentTime / timeTo));

            yield return null;
        }
    }

    private IEnumerator ZoomCamera(float zoomTarget, float zoomSpeed)
    {
        Zoom cameraZoom = GameManager.ActiveGameMode.GameState.PlayerStates[0].PlayerController.FollowCamera.ZoomComponent;

        while (Mathf.Abs(zoomTarget - cameraZoom.ZoomAmount) > 0.05f)
        {
            // Each frame covers a deltaTime × zoomSpeed share of the remaining gap, stopping
            // within 0.05; at zoomSpeed 1 and 60 fps that is about 1.7 percent.
            cameraZoom.ZoomAmount = Mathf.Lerp(cameraZoom.ZoomAmount, zoomTarget, Time.deltaTime * zoomSpeed);

            yield return null;
        }
    }

    private IEnumerator EndCrash(float delay)
    {
        // Scaled time, so SetTimeScale changes the crash length.
        yield return new WaitForSeconds(delay);

        StopCoroutine("InterpolateHeightOffset");
        StartCoroutine(InterpolateHeightOffset(0.0f, defaultInterpolationSpeed));

        // Same ending as a threshold hit, without advancing the fight.
        crashed = false;

        damageNode.AllowHurt = false;
        OnBossCrashEnded();
    }
    #endregion
}
