using UnityEngine;

/// <summary>
/// Spawns a prefab from <see cref="FactoryDatabase" /> of <see cref="SpawnType" />.
/// </summary>
public class SpawnNode : ObjectVisualization
{
    #region Structures

    #endregion

    #region Fields

    /// <summary>
    /// Is player spawn.
    /// </summary>
    [SerializeField]
    private bool isPlayerSpawn;

    /// <summary>
    /// Check if respawn is always enabled.
    /// </summary>
    [SerializeField]
    private bool respawnException;

    /// <summary>
    /// Type of object to spawn.
    /// </summary>
    [SerializeField, StringAsEnum(typeof(eFactoryObjects))]
    private string spawnType;

    /// <summary>
    /// A list of characters this node will spawn for.
    /// </summary>
    [SerializeField, StringAsEnum(typeof(eGameDatabaseCharacters))]
    private string[] charactersToSpawnFor;

    /// <summary>
    /// Will all the copyable components the spawner is using be piped to the spawned object?
    /// </summary>
    [SerializeField]
    protected bool pipeCopyableComponents;

    /// <summary>
    /// Delegate to call when the spawning is complete.
    /// </summary>
    private OnSpawnCompleteDelegate onSpawnComplete;

    /// <summary>
    /// The node's pawn.
    /// </summary>
    protected Pawn pawn;

    private CharacterPawn playerPawn;

    private bool playerSpawned;

    [SerializeField]
    private float spawnDistance = 10.0f;

    private bool canRespawn = true;

    private bool pawnShouldRespawn = true;

    #endregion

    #region Functions

    #region Properties

    /// <summary>
    /// How close will the player have to be to respawn the pawn.
    /// </summary>
    public float SpawnDistance
    {
        get
        {
            return spawnDistance;
        }
        set
        {
            spawnDistance = value;
        }
    }

    /// <summary>
    /// Is player spawn.
    /// </summary>
    public bool IsPlayerSpawn
    {
        get
        {
            return isPlayerSpawn;
        }
        set
        {
            isPlayerSpawn = value;
        }
    }

    /// <summary>
    /// Always respawn pawn.
    /// </summary>
    public bool RespawnException
    {
        get
        {
            return respawnException;
        }
        set
        {
            respawnException = value;
        }
    }

    /// <summary>
    /// Get and set the object to spawn.
    /// </summary>
    public eFactoryObjects SpawnType
    {
        get
        {
            try
            {
                // An empty or unknown string throws in Enum.Parse and falls back to SpikeBall with
                // an error logged.
                return (eFactoryObjects)System.Enum.Parse(typeof(eFactoryObjects), spawnType);
            }
            catch (System.Exception)
            {
                Debug.LogError(name + "- Enum: " + spawnType + " is Invalid, Please change! Returned spikeball instead");
                return eFactoryObjects.SpikeBall;
            }
        }
        set { spawnType = value.ToString(); }
    }

    /// <summary>
    /// Get/set the characters this node will spawn for.
    /// </summary>
    public string[] CharactersToSpawnFor
    {
        get
        {
            return charactersToSpawnFor;
        }
        set
        {
            charactersToSpawnFor = value;
        }
    }

    /// <summary>
    /// Get/set may all the copyable components the spawner is using be piped to the spawned object?
    /// </summary>
    public bool BoolPipeCopyableComponents
    {
        get
        {
            return pipeCopyableComponents;
        }
        set
        {
            pipeCopyableComponents = value;
        }
    }

    /// <summary>
    /// Get/set the delegate to call when the spawning is complete.
    /// </summary>
    public OnSpawnCompleteDelegate OnSpawnComplete
    {
        get
        {
            return onSpawnComplete;
        }
        set
        {
            onSpawnComplete = value;
        }
    }

    public bool CanRespawn
    {
        get
        {
            return canRespawn;
        }
        set
        {
            canRespawn = value;
        }
    }
    #endregion

    #region MonoBehavior

    private void OnEnable()
    {
        GameMode.OnPlayersSpawned += OnPlayersSpawned;

        // This runs immediately as well as on the event, so a node enabled after the players
        // spawned still finds the player pawn.
        OnPlayersSpawned();
    }

    private void OnDisable()
    {
        GameMode.OnPlayersSpawned -= OnPlayersSpawned;
    }

    /// <summary>
    /// Only the first player state is tracked, and the pawn is looked up once and then cached until
    /// it becomes null.
    /// </summary>
    private void OnPlayersSpawned()
    {
        if (playerPawn == null && GameManager.ActiveGameMode != null)
        {
            if (GameManager.ActiveGameMode.GameState.PlayerStates.Count > 0
                && GameManager.ActiveGameMode.GameState.PlayerStates[0].PlayerController != null
                && GameManager.ActiveGameMode.GameState.PlayerStates[0].PlayerController.Pawn != null)
            {
                playerPawn = GameManager.ActiveGameMode.GameState.PlayerStates[0].PlayerController.Pawn;

                playerSpawned = true;
            }
        }
    }

    public void OnPawnNotifyRespawnDisable()
    {
        pawnShouldRespawn = false;
    }

    protected virtual void Update()
    {
        // Player spawn nodes never spawn themselves from distance checks, and nothing runs until a
        // player pawn has been found.
        if (!isPlayerSpawn && playerSpawned)
        {
            // Only the horizontal distance counts, so a player directly above or below the node is
            // treated as being in range.
            float distance = Mathf.Abs(playerPawn.transform.position.x - transform.position.x);

            // Leaving the range re-arms the node, so one pawn is spawned per approach rather than
            // one per frame while the player stays nearby.
            if(distance > spawnDistance)
            {
                canRespawn = true;
            }
            else if (canRespawn)
            {
                // pawnShouldRespawn is cleared for good by OnPawnNotifyRespawnDisable, and after
                // that only respawnException lets the node spawn again.
                if (pawnShouldRespawn || respawnException)
                {
                    if (pawn == null)
                    {
                        Spawn();

                        // This is cleared even when Spawn returns null because the character does
                        // not match, so the node waits for the player to leave and come back.
                        canRespawn = false;
                    }
                }
            }

            // A pawn that was deactivated, for example returned to a pool, is forgotten here so
            // the next approach can spawn a fresh one.
            if (pawn != null && !pawn.gameObject.activeSelf)
            {
                pawn = null;
            }
        }
    }

    /// <summary>
    /// Spawns object from <see cref="FactoryDatabase" />.
    /// </summary>
    public virtual GameObject Spawn(bool forceSpawn = false)
    {
        if (forceSpawn || ShouldSpawn())
        {
            GameObject requestedObject = FactoryDatabase.Instance.RequestObjectFromFactory(SpawnType, true);

            requestedObject.transform.position = transform.position;

            // Only X is multiplied, so a node with a negative X scale mirrors the spawned object.
            // For example, a node X scale of -1 and a prefab X scale of 2 gives -2.
            requestedObject.transform.localScale = new Vector3(
                requestedObject.transform.localScale.x * transform.localScale.x,
                requestedObject.transform.localScale.y,
                requestedObject.transform.localScale.z);

            pawn = requestedObject.GetComponent<Pawn>();
            // The back-reference lets the pawn report to this node, for example through
            // OnPawnNotifyRespawnDisable.
            pawn.SpawnNode = this;

            if (OnSpawnComplete != null)
            {
                OnSpawnComplete(requestedObject, this);
            }

            // Piping runs after OnSpawnComplete, so data copied here overwrites anything that
            // callback set on matching components.
            if (pipeCopyableComponents)
            {
                PipeCopyableComponents(requestedObject);
            }

            return requestedObject;
        }

        return null;
    }

    /// <summary>
    /// The check compares enum names as strings. A null array throws, and an empty array means the
    /// node never spawns without forceSpawn.
    /// </summary>
    protected bool ShouldSpawn()
    {
        eGameDatabaseCharacters characterType = GameManager.SelectedCharacter;

        foreach (string character in charactersToSpawnFor)
        {
            if (characterType.ToString() == character)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Pipes all copyable components from the spawner to the spawned object.
    /// </summary>
    protected void PipeCopyableComponents(GameObject spawnedObject)
    {
        ICopyable[] copyableComponents = GetComponents<ICopyable>();

        foreach (ICopyable copyable in copyableComponents)
        {
            System.Collections.Generic.Dictionary<string, object> dictionary = copyable.GetCopyData();

            // Data only goes to a component of the exact same runtime type on the spawned object.
            // Types that have no match are skipped.
            ICopyable shouldConsumeComponent = spawnedObject.GetComponent(copyable.GetType()) as ICopyable;

            if (shouldConsumeComponent != null)
            {
                shouldConsumeComponent.ConsumeCopyData(dictionary);
            }
        }
    }

    #endregion

    #endregion
}
