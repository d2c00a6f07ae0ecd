/*
 * Runs a portal end-of-level sequence as separate public steps: the escape particle at
 * spawnLocation, a player jump, camera offset changes, zoom, an input lock and an optional boss
 * cutscene. Camera stopping and zooming only set flags, which LateUpdate applies each frame.
 * ZeroOutCamera must come before ResetCamera, which restores the height offset it saved.
 */
using UnityEngine;

public class TimePortal : MonoBehaviour
{
    [SerializeField, StringAsEnum(typeof(eFactoryObjects))]
    private string particleType = eFactoryObjects.PortalEscapeParticle.ToString();
    [SerializeField]
    private Transform spawnLocation;
    [SerializeField]
    private float playerJumpHeight = 0.5f;
    [SerializeField]
    private float cameraOffset = -1;
    [SerializeField]
    private float cameraHeightOffset = 0.5f;
    [SerializeField]
    private float cameraLerpSpeed = 0.5f;
    [SerializeField]
    private float interpolateSpeed = 0.4f;

    [SerializeField]
    private SoundPlayer portalSounds;
    [SerializeField]
    private AudioSource portalLoop;

    // Boss end cutscene stuff.
    [Header("Boss")]
    [SerializeField]
    private GameAnimation boss;
    [SerializeField]
    private SoundPlayer bossVO;
    [SerializeField]
    private Transform bossMovementNode;
    [SerializeField]
    private Animation bossMovementAnimation;

    /// <summary>
    /// Static, so every TimePortal shares one handler list; LockPlayer and EndCutsceneStart both
    /// fire it.
    /// </summary>
    private static OnEventDelegate onPlayerLock;

    private float previousOffset;
    private float previousHeightOffset;
    private float previousFollowSpeed = 0.2f;
    private bool shouldStopCamera;
    private bool lerpBackToPreviousSpeed;
    private float zoomSpeed = 10f;
    private float zoomTarget;
    private bool firedOnce;
    private bool shouldZoom;

    public static OnEventDelegate OnPlayerLock
    {
        get
        {
            return onPlayerLock;
        }
        set
        {
            onPlayerLock = value;
        }
    }

    /// <summary>
    /// Enum.Parse throws if particleType names no eFactoryObjects member; there is no fallback
    /// here.
    /// </summary>
    public eFactoryObjects ParticleType
    {
        get
        {
            return (eFactoryObjects)System.Enum.Parse(typeof(eFactoryObjects), particleType);
        }
    }

    private void OnEnable()
    {
        GameMode.OnLevelComplete += OnLevelComplete;
        GameMode.OnGameBegin += OnGameBegin;
    }

    private void OnDisable()
    {
        GameMode.OnLevelComplete -= OnLevelComplete;
        GameMode.OnGameBegin -= OnGameBegin;
    }

    private void Awake()
    {
        if (boss != null)
        {
            boss.transform.position = bossMovementNode.position;
        }
    }

    public void SpawnParticleEffect()
    {
        Effect newPortal = FactoryDatabase.Instance.RequestObjectFromFactory(ParticleType, true).GetComponent<Effect>();
        newPortal.transform.position = spawnLocation.position;
        newPortal.Play();
    }

    public void MakePlayerJump()
    {
        PlayerController controller = GameManager.ActiveGameMode.GameState.PlayerStates[0].PlayerController;

        CharacterPawn playerPawn = controller.Pawn;
        playerPawn.Jump(playerJumpHeight);
    }

    public void ZeroOutCamera()
    {
        PlayerController controller = GameManager.ActiveGameMode.GameState.PlayerStates[0].PlayerController;

        // Skipped when the X offset already equals cameraOffset, so a repeat call neither moves
        // the camera again nor overwrites the saved offsets.
        if (cameraOffset != controller.FollowCamera.CameraXOffset)
        {
            previousOffset = controller.FollowCamera.CameraXOffset;
            controller.FollowCamera.TargetXOffset = cameraOffset;
            controller.FollowCamera.CameraXOffset = cameraOffset;

            previousHeightOffset = controller.FollowCamera.CameraYOffset;
            controller.FollowCamera.CameraYOffset = cameraHeightOffset;

            // The camera jumps now instead of waiting for the follow: a previous X offset of 2 and
            // a cameraOffset of -1 shift it by -2 then +1, a net -3; Y is swapped the same way.
            controller.FollowCamera.MainCamera.transform.position -= Vector3.right * previousOffset;
            controller.FollowCamera.MainCamera.transform.position += Vector3.right * cameraOffset;

            controller.FollowCamera.MainCamera.transform.position -= Vector3.up * previousHeightOffset;
            controller.FollowCamera.MainCamera.transform.position += Vector3.up * cameraHeightOffset;
        }
    }

    /// <summary>
    /// Y returns to the value ZeroOutCamera saved. X aims at the controller's NormalCameraOffset
    /// rather than the saved offset, and only as a target, without moving the camera.
    /// </summary>
    public void ResetCamera()
    {
        PlayerController controller = GameManager.ActiveGameMode.GameState.PlayerStates[0].PlayerController;

        controller.FollowCamera.CameraYOffset = previousHeightOffset;
        controller.FollowCamera.TargetXOffset = controller.NormalCameraOffset;
    }

    public void SetZoomSpeed(float speed)
    {
        zoomSpeed = speed;
    }

    public void Zoom(float zoom)
    {
        shouldZoom = true;
        zoomTarget = zoom;
    }

    /// <summary>
    /// Input locks on every call, but the mixer reset and OnPlayerLock run once, and only when a
    /// handler is subscribed; a call with none leaves firedOnce false, so a later call can still
    /// fire.
    /// </summary>
    public void LockPlayer()
    {
        PlayerController controller = GameManager.ActiveGameMode.GameState.PlayerStates[0].PlayerController;

        controller.IsInputLocked = true;

        if (OnPlayerLock != null && !firedOnce)
        {
            firedOnce = true;

            SoundGroup masterGroup = SoundGroupDatabase.Instance.GetSoundGroup(eSoundGroup.Master);

            masterGroup.MixerGroup.audioMixer.updateMode = UnityEngine.Audio.AudioMixerUpdateMode.Normal;
            masterGroup.MixerGroup.audioMixer.FindSnapshot("Default").TransitionTo(0);

            OnPlayerLock();
        }
    }

    /// <summary>
    /// Does nothing without a boss; otherwise it also stops the level timer and fires onPlayerLock
    /// whether or not LockPlayer already did.
    /// </summary>
    public void EndCutsceneStart()
    {
        if (boss != null)
        {
            PlayerController controller = GameManager.ActiveGameMode.GameState.PlayerStates[0].PlayerController;

            controller.Deactivate();

            boss.PlayAnimation(eAnimations.Disgruntled);
            bossMovementAnimation.Play(bossMovementAnimation.clip.name);
            GameManager.ActiveGameMode.GameState.Timer.Stop();
            bossVO.Play(eSoundTypes.DisgruntledVO);

            if(onPlayerLock != null)
            {
                onPlayerLock();
            }
        }
    }

    /// <summary>
    /// Uses boss without the null check in EndCutsceneStart, so it applies only to portals with a
    /// boss assigned.
    /// </summary>
    public void EndCutsceneEnd()
    {
        PlayerController controller = GameManager.ActiveGameMode.GameState.PlayerStates[0].PlayerController;

        controller.Activate();

        boss.gameObject.SetActive(false);
    }

    public void EndCutsceneBossEscape()
    {
        if(portalSounds != null)
        {
            portalSounds.Play(eSoundTypes.Jump);
        }

        SpawnParticleEffect();

        GameManager.ActiveGameMode.MusicPlayer.Stop();
    }

    /// <summary>
    /// Nothing here clears the flag, so once set, the LateUpdate clamp runs every frame.
    /// </summary>
    public void AllowToStopCamera()
    {
        shouldStopCamera = true;
    }

    /// <summary>
    /// The boss follows its node every frame, so moving the node moves the boss; a finished
    /// animation falls back to Idle.
    /// </summary>
    private void Update()
    {
        if(boss != null)
        {
            boss.transform.position = bossMovementNode.position;

            if (!boss.IsPlaying())
            {
                boss.PlayAnimation(eAnimations.Idle);
            }
        }
    }

    /// <summary>
    /// Clearing the clip means a later OnGameBegin plays nothing until a clip is assigned again.
    /// </summary>
    private void OnLevelComplete(LevelScoringData scoringData)
    {
        if(portalLoop != null)
        {
            portalLoop.Stop();
            portalLoop.clip = null;
        }
    }

    private void OnGameBegin()
    {
        if(portalLoop != null)
        {
            portalLoop.Play();
        }
    }

    /// <summary>
    /// Returns early until a player controller exists, so the code below can index PlayerStates[0].
    /// </summary>
    private void LateUpdate()
    {
        if(GameManager.ActiveGameMode == null
            || GameManager.ActiveGameMode.GameState == null
            || GameManager.ActiveGameMode.GameState.PlayerStates.Count == 0
            || GameManager.ActiveGameMode.GameState.PlayerStates[0].PlayerController == null)
        {
            return;
        }

        if (shouldStopCamera)
        {
            PlayerController controller = GameManager.ActiveGameMode.GameState.PlayerStates[0].PlayerController;

            float pos1 = controller.FollowCamera.MainCamera.transform.position.x;
            float pos2 = transform.position.x;

            // Taking the smaller X keeps the camera from passing the portal to the right: a camera
            // at 12 and a portal at 10 give min 10, equal to the portal, so both cameras stop
            // following and sit at 10; a camera at 8 gives 8 and nothing changes.
            float min = Mathf.Min(pos1, pos2);

            if (min == pos2)
            {
                controller.FollowCamera.StopFollowing();
                controller.ParallaxCamera.StopFollowing();
            }
                

            controller.FollowCamera.MainCamera.transform.position = new Vector3(min, controller.FollowCamera.MainCamera.transform.position.y, controller.FollowCamera.MainCamera.transform.position.z);
            controller.ParallaxCamera.MainCamera.transform.position = new Vector3(min, controller.ParallaxCamera.MainCamera.transform.position.y, controller.ParallaxCamera.MainCamera.transform.position.z);
        }

        if (shouldZoom)
        {
            Zoom zoomComponent = GameManager.ActiveGameMode.GameState.PlayerStates[0].PlayerController.FollowCamera.ZoomComponent;

            // t is deltaTime times zoomSpeed: with speed 10 and a 0.016 s frame, t is 0.16, so a
            // zoom of 5 heading for 3 becomes 4.68; zooming ends once within 0.01 of the target.
            zoomComponent.ZoomAmount = Mathf.Lerp(zoomComponent.ZoomAmount,
                zoomTarget,
                Time.deltaTime * zoomSpeed);

            if(Mathf.Abs(zoomComponent.ZoomAmount - zoomTarget) < 0.01f)
            {
                shouldZoom = false;
            }
        }
    }
}
