using System;
using UnityEngine;

/// <summary>
/// Runs the boss stage for the first player only. The battle starts when the player comes within
/// thresholdDistance of the follow node. After each player update it sets the camera offset and
/// zoom. Each damaging hit shortens the boss crash.
/// </summary>
public class BossGameMode : GameMode
{
    #region Inspector Fields

    /// <summary>
    /// A multipler to be applied to make the crash speed comparative to a characters
    /// normal movement speed.
    /// </summary>
    [SerializeField]
    private float bossCrashSpeed = 0.5f;

    [SerializeField]
    private float startingZoom = 2.5f;

    [SerializeField]
    private float targetZoom = 1.25f;

    [SerializeField]
    private AnimationCurve zoomOutCurve;

    /// <summary>
    /// The amount of time for the camera to zoom out after the player is hit
    /// </summary>
    [SerializeField]
    private float timeToZoomOutWhenPlayerHit = 0.5f;

    /// <summary>
    /// The amount of time to be lost when the player is hit and boss silence is tried to
    /// be interrupted.
    /// </summary>
    [SerializeField]
    private float crashTimeLostWhenPlayerHit = 1.0f;

    /// <summary>
    /// The minimum amount of time that should be remaining to perform a boss silence.
    /// </summary>
    [SerializeField]
    private float minimumCrashTimeRemaining = 1.0f;

    #endregion

    #region Private Fields

    private float currentTimeToZoomOut;
    private bool zoomOutDueToPlayerHit;

    private float defaultCrashTime;
    private FollowNode followNode;
    private RevisedBossNode bossNode;
    private CharacterPawn player;

    private PlayerCamera playerCamera;
    private Zoom zoom;

    private Transform beginThreshold;
    private float thresholdDistance;
    private bool bossBattleHasBegun;
    private bool inTransition;
    private float playerCameraOffset;

    #endregion

    #region Public Functions

    public override void SpawnPlayers()
    {
        base.SpawnPlayers();

        // Only player 0's camera and pawn are cached. These player subscriptions are removed in
        // UnloadLevelInfoData.
        playerCamera = GameState.PlayerStates[0].PlayerController.FollowCamera;
        zoom = playerCamera.ZoomComponent;

        player = GameState.PlayerStates[0].PlayerController.Pawn;
        player.OnPawnDamage += OnPlayerDamaged;
        player.OnPostUpdate += PostPlayerUpdate;
    }

    public override void DisplayEndScreen()
    {
        base.DisplayEndScreen();

        // Ensure time scale is back to normal in case boss particles are still present on fail.
        Time.timeScale = 1;
        bossNode.enabled = false;
    }

    #endregion

    #region Unity Functions

    protected override void PlaySuccessSound()
    {
        base.PlaySuccessSound();
    }
    protected override void PlayFailureSound()
    {
        base.PlayFailureSound();
    }

    /// <summary>
    /// Loads all data that is required from the <see cref="CurrentLevelInfo"/> and caches it
    /// for future use.
    /// </summary>
    protected override void LoadLevelInfoData()
    {
        base.LoadLevelInfoData();

        var levelInfo = LevelInfos[0];
        var data = levelInfo.BossGameModeData;
        followNode = data.FollowTarget;
        bossNode = data.Boss;

        beginThreshold = data.BeginThreshold;
        // Captured once at load as a horizontal gap. For example, threshold at x=10 and node at
        // x=30 gives 20, and the battle starts once the player is within 20 units of the node.
        thresholdDistance = Mathf.Abs(beginThreshold.position.x - followNode.transform.position.x);

        bossNode.OnBossDefeated += OnBossDefeated;
        bossNode.OnBossTransitionComplete += OnBossTransitionEnd;
        bossNode.OnBossTransitionBegin += OnBossTransitionBegin;
        bossNode.OnBossCrashed += OnBossCrashed;
        bossNode.OnBossCrashEnded += OnBossCrashEnded;

        // Read before any hit shortens it, so OnBossCrashEnded can restore the unshortened value.
        defaultCrashTime = bossNode.DurationOfCrash;

        followNode.OnMaximumBoundReached += OnMaximumReached;
    }
    /// <summary>
    /// Unloads all data that was loaded in <see cref="LoadLevelInfoData"/>
    /// </summary>
    protected override void UnloadLevelInfoData()
    {
        base.UnloadLevelInfoData();

        player.OnPawnDamage -= OnPlayerDamaged;
        player.OnPostUpdate -= PostPlayerUpdate;

        bossNode.OnBossDefeated -= OnBossDefeated;
        bossNode.OnBossTransitionComplete -= OnBossTransitionEnd;
        bossNode.OnBossTransitionBegin -= OnBossTransitionBegin;
        bossNode.OnBossCrashed -= OnBossCrashed;
        bossNode.OnBossCrashEnded -= OnBossCrashEnded;

        followNode.OnMaximumBoundReached -= OnMaximumReached;
    }

    protected override void Update()
    {
        base.Update();

        // Nothing runs until the player is spawned and the level data is loaded.
        if(player == null || beginThreshold == null)
        {
            return;
        }

        // Check to see if the boss battle can begin
        if (Mathf.Abs(player.transform.position.x - followNode.transform.position.x) < thresholdDistance)
        {
            // The first entry starts the battle. Later entries re-enable the follow node that a
            // transition disabled, but only after the transition has finished.
            if (!bossBattleHasBegun)
            {
                BeginBossBattle();
            }
            else if (!followNode.enabled && !inTransition)
            {
                followNode.enabled = true;
            }
        }
    }

    private void PostPlayerUpdate()
    {
        // Apply a fancy effect to zooming and camera movement.
        float distanceBetweenBossAndPlayer = Mathf.Abs(followNode.transform.position.x - followNode.CrashedMinimumFollowDistance - player.transform.position.x) * 0.5f;
        // The distance is half the gap from the player to the node minus the crashed minimum. For
        // example, node at x=20, crashed minimum 1 and player at x=11 give |20-1-11|*0.5=4. The
        // offset is 0 until BeginBossBattle sets it, so this block waits for the battle.
        if(bossBattleHasBegun && !inTransition)
        {
            if (distanceBetweenBossAndPlayer < playerCameraOffset)
            {
                // t runs from 0.3 at zero distance to 1 at the offset distance. For example,
                // offset 4 and distance 2 give t=0.65 and 2*0.35+4*0.65+0.5*0.4225 = 3.51, then
                // divided by the zoom.
                float t = Mathf.Lerp(0.3f, 1f, distanceBetweenBossAndPlayer / playerCameraOffset);
                playerCamera.TargetXOffset = (distanceBetweenBossAndPlayer * (1f - t) + playerCameraOffset * t) / zoom.ZoomAmount;
                playerCamera.TargetXOffset += 0.5f * t * t / zoom.ZoomAmount;
            }
            else
            {
                playerCamera.TargetXOffset = playerCameraOffset / zoom.ZoomAmount;
            }
        }

        // Zooming effect when player is close to boss.
        if(!zoomOutDueToPlayerHit)
        {
            // Doubling both values keeps the same ratio. The zoom goes from 1 at or beyond the
            // offset gap to targetZoom at zero gap. For example, a ratio of 0.5 gives Lerp(1,
            // 1.25, 0.5) = 1.125.
            float maximumPlayerFollowDistance = playerCameraOffset * 2;
            float currentPlayerBossDistance = distanceBetweenBossAndPlayer * 2;
            float targetZoomAmount = 0;

            if(!inTransition)
            {
                float distanceTime = 1.0f - Mathf.Clamp01(currentPlayerBossDistance / maximumPlayerFollowDistance);
                float zoomAmount = Mathf.Lerp(1f, targetZoom, distanceTime);

                targetZoomAmount = zoomAmount;
            }
            else
            {
                targetZoomAmount = 1.0f;
            }

            // This moves a fraction of the remaining gap each frame, about 6.7% at 60 fps, so the
            // rate depends on frame time.
            zoom.ZoomAmount = Mathf.Lerp(zoom.ZoomAmount, targetZoomAmount, Time.deltaTime * 4);
        }
        else
        {
            // After a hit, the curve drives the zoom back toward 1 over timeToZoomOutWhenPlayerHit
            // seconds. The distance-based zoom is suspended until then.
            currentTimeToZoomOut += Time.deltaTime;
            float t = Mathf.Clamp01(currentTimeToZoomOut / timeToZoomOutWhenPlayerHit);
            float evaluatedCurveValue = zoomOutCurve.Evaluate(t);
            zoom.ZoomAmount = Mathf.Lerp(zoom.ZoomAmount, 1.0f, evaluatedCurveValue);

            // The flag clears only once the elapsed time strictly exceeds the duration.
            if (currentTimeToZoomOut > timeToZoomOutWhenPlayerHit)
            {
                zoomOutDueToPlayerHit = false;
            }
        }
    }

    /// <summary>
    /// Sets the speed of the camera follow node.
    /// </summary>
    /// <param name="speed">the speed to set to</param>
    public void SetFollowSpeed(float speed)
    {
        followNode.FollowSpeed = speed;
    }

    #endregion

    #region Private Functions

    private void BeginBossBattle()
    {
        // The camera's x offset at this moment becomes the base offset for the rest of the battle.
        // Target must be set before CalculateFollowSpeed, which reads the target's movement.
        playerCameraOffset = playerCamera.CameraXOffset;
        followNode.Target = player;
        followNode.FollowSpeed = followNode.CalculateFollowSpeed();
        bossBattleHasBegun = true;
        bossNode.BeginBattle();
    }

    private void OnPlayerDamaged(DamageData damageData)
    {
        // If damage was not done
        if (damageData.Damage == 0)
        {
            return;
        }

        // Only hits with non-zero damage count, restart the zoom-out and shorten the crash.
        LevelScoring.HitDuringBossFight++;

        zoomOutDueToPlayerHit = true;
        currentTimeToZoomOut = 0;

        bossNode.DurationOfCrash -= crashTimeLostWhenPlayerHit;
        // Each hit removes crashTimeLostWhenPlayerHit but never goes below the minimum. For
        // example, default 3, loss 1 and minimum 1 give 3 → 2 → 1 → 1.
        bossNode.DurationOfCrash = Mathf.Max(bossNode.DurationOfCrash, minimumCrashTimeRemaining);
    }
    private void OnBossTransitionBegin()
    {
        // Update re-enables the node after OnBossTransitionEnd, once the player is inside the
        // threshold.
        followNode.enabled = false;
        inTransition = true;
    }
    private void OnBossDefeated()
    {
        // LevelEntry.ID must match an eGameDatabaseLevels name exactly, or Enum.Parse throws.
        GameDatabase.Instance.SetLevelFlag(GameManager.GetMainPlayer().GetPlayerProfile(), (eGameDatabaseLevels)Enum.Parse(typeof(eGameDatabaseLevels), LevelEntry.ID), eUnlockFlag.LevelBeaten);
        GameState.StateMachine.Advance(eGameState.EndAnimation);
    }
    private void OnBossTransitionEnd()
    {
        inTransition = false;
    }

    private void OnMaximumReached()
    {
        // While the boss reports Crashed, the crash speed set in OnBossCrashed is kept.
        if (!bossNode.Crashed)
        {
            followNode.FollowSpeed = followNode.CalculateFollowSpeed();
        }
    }

    private void OnBossCrashed()
    {
        // Crash also switches the node to the crashed minimum follow distance.
        followNode.FollowSpeed = bossCrashSpeed;
        followNode.Crash();
    }

    private void OnBossCrashEnded()
    {
        // AccelerateSpeed holds until the next maximum-bound event recomputes the speed. EndCrash
        // only marks the crash ended; the crashed minimum stays until the node reaches its maximum
        // band.
        followNode.FollowSpeed = followNode.AccelerateSpeed;
        followNode.EndCrash();

        // Reset the boss duration of crash back to default.
        bossNode.DurationOfCrash = defaultCrashTime;
    }

    #endregion
}
