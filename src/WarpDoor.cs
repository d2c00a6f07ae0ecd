/*
 * A door pawn that opens when a ray cast toward the player's pawn first hits a Player-tagged
 * object within detectRadius, and closes a second later unless a warp happened. On Player trigger
 * entry, an entrance door moves the player to its exit, and every door shows the particle and
 * plays a sound. WarpPlayer reports each use to the owning WarpDoorSpawnNode.
 */
using UnityEngine;
using System.Collections;

public class WarpDoor : Pawn
{
    [SerializeField]
    private Transform particleSpawnLocation;
    [SerializeField]
    private EventTrigger particleTriggerevents;
    [SerializeField, StringAsEnum(typeof(eFactoryObjects))]
    private string particleType = eFactoryObjects.PortalEscapeParticle.ToString();
    [SerializeField]
    private SoundPlayer warpDoorSounds;
    [SerializeField]
    private Transform exitTransform;
    [SerializeField]
    private Transform playerSpawnLocation;
    [SerializeField]
    private Animator doorAnimator;
    [SerializeField]
    private bool openByDefault;
    [SerializeField]
    private SingleUnityLayer[] detectLayers;
    [SerializeField]
    private float detectRadius;
    [SerializeField]
    private SoundPlayer soundPlayer;

    [SerializeField]
    private bool isEntranceWarp;

    private int detectMask;

    private PlayerController controller;
    private Vector3 warpDestination;
    private bool isWarping;
    private float interpolation;
    private float transitionTime = 1f;
    private bool isOpen;

    /// <summary>
    /// Preallocated, so the per-frame raycast allocates nothing; only the first stored hit is
    /// examined.
    /// </summary>
    private RaycastHit2D[] raycastCache = new RaycastHit2D[20];

    private WarpDoorSpawnNode warpDoorSpawnNode;

    #region Properties

    private eFactoryObjects ParticleType
    {
        get
        {
            return (eFactoryObjects)System.Enum.Parse(typeof(eFactoryObjects), particleType);
        }
    }

    public Transform ExitTransform
    {
        get { return exitTransform; }
        set { exitTransform = value; }
    }

    public Transform PlayerSpawnLocation
    {
        get { return playerSpawnLocation; }
    }

    public Animator DoorAnimator
    {
        get { return doorAnimator; }
    }

    public bool OpenByDefault
    {
        get { return openByDefault; }
    }

    public WarpDoorSpawnNode WarpDoorSpawnNode
    {
        get
        {
            return warpDoorSpawnNode;
        }
        set
        {
            warpDoorSpawnNode = value;
        }
    }

    #endregion

    #region Functions

    private void Awake()
    {
        // ORs every listed layer's mask, so a hit on any of them counts.
        foreach (SingleUnityLayer layer in detectLayers)
        {
            detectMask |= layer.Mask;
        }
    }

    private void OnEnable()
    {
        // Only the animator parameter follows openByDefault; isOpen is not changed, so Update
        // keeps running its proximity check.
        doorAnimator.SetBool("isOpen", openByDefault);
    }

    protected override void Update()
    {
        base.Update();

        // Once the door is open the checks stop, so each opening starts only one timed close; a
        // frame without a controller only fetches it and casts no ray.
        if (!isOpen)
        {
            if (controller != null)
            {
                Vector2 direction = controller.Pawn.transform.position - transform.position;
                int hitCount = Physics2D.RaycastNonAlloc(transform.position, 
                    direction, 
                    raycastCache, 
                    detectRadius, 
                    detectMask);

                if (hitCount > 0)
                {
                    RaycastHit2D hitInfo = raycastCache[0];

                    // The root's tag is tested, so a child collider of the player counts.
                    if (hitInfo.transform.root.CompareTag("Player"))
                    {
                        OpenDoor();
                        StartCoroutine(CloseDoorTimed());
                    }
                }
            }
            else
            {
                controller = GameManager.ActiveGameMode.GameState.PlayerStates[0].PlayerController;
            }
        }
    }

    /// <summary>
    /// Uses warpDestination, which only WarpPlayer sets, so on a door that has never warped it is
    /// the zero vector.
    /// </summary>
    public void SpawnParticleEffect()
    {
        Effect newPortal = FactoryDatabase.Instance.RequestObjectFromFactory(ParticleType, true).GetComponent<Effect>();
        newPortal.transform.position = warpDestination;
        newPortal.Play();
    }

    public void WarpPlayer()
    {
        // The destination is the exit position plus this door's spawn-location local offset: an
        // exit at (50, 0, 0) and an offset of (1, -0.5, 0) give (51, -0.5, 0); isWarping keeps the
        // timed close from shutting the door.
        warpDestination = exitTransform.position + playerSpawnLocation.localPosition;

        controller = GameManager.ActiveGameMode.GameState.PlayerStates[0].PlayerController;
        controller.Pawn.transform.position = warpDestination;
        isWarping = true;

        warpDoorSpawnNode.OnWarpDoorUsed();
    }

    public void OpenDoor()
    {
        isOpen = true;

        doorAnimator.SetBool("isOpen", true);
    }

    public void CloseDoor()
    {
        isOpen = false;

        doorAnimator.SetBool("isOpen", false);
    }

    private IEnumerator CloseDoorTimed()
    {
        // Waits one second of scaled time before closing.
        yield return new WaitForSeconds(1f);

        if (!isWarping)
        {
            CloseDoor();
        }
    }

    public override void Reset()
    {
        // warpDestination and the cached controller survive a reset.
        base.Reset();

        isOpen = false;
        isWarping = false;
    }

    #endregion

    #region MonoBehavior

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Here the collider's own tag is tested, not its root's; WarpPlayer runs before the
        // particle, so the effect appears at the destination.
        if (!other.CompareTag("Player"))
        {
            return;
        }

        if (isEntranceWarp)
        {
            WarpPlayer();
        }

        SpawnParticleEffect();

        soundPlayer.PlayOneShot(0);
    }

    #endregion
}
