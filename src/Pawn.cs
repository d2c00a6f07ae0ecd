/// <summary>
/// A Pawn object is the representation of both a GameObject and a PawnController.
/// Since not all Pawns implement a PawnController, or require Movement we have a base class
/// that can be used as statues or stationary game objects.
/// </summary>
using UnityEngine;

public class Pawn : MonoBehaviour, IPoolable
{
    private const float timeToRecycle = 5.0f;

    /// <summary>
    /// Half-width of a square box around the first player's pawn; Update returns this pawn to its
    /// pool once it is outside that box on either axis.
    /// </summary>
    [SerializeField]
    private float deactivateDistance = 15.0f;
    public float DeactivateDistance
    {
        get { return deactivateDistance; }
    }

    [SerializeField]
    private bool isEnemy = true;
    public bool IsEnemy
    {
        get 
        {
            return isEnemy;
        }
    }

    // Components
    Pool ownerPool;

    private PawnController pawnController;
    public PawnController PawnController
    {
        get
        {
            return pawnController;
        }
        set
        {
            pawnController = value;
        }
    }

    // The node used to spawn us
    private SpawnNode spawnNode;
    public SpawnNode SpawnNode
    {
        get
        {
            return spawnNode;
        }
        set
        {
            spawnNode = value;
        }
    }

    private CharacterPawn playerPawn;

    private void OnEnable()
    {
        GameMode.OnPlayersSpawned += OnPlayersSpawned;

        // incase players already spawned
        OnPlayersSpawned();
    }

    private void OnDisable()
    {
        GameMode.OnPlayersSpawned -= OnPlayersSpawned;
    }


    /// <summary>
    /// Forwards a disable notification to the spawn node, if one is set; pawns with no node skip
    /// it.
    /// </summary>
    protected void OnPawnDisableRespawn()
    {
        if(this.spawnNode != null)
        {
            this.spawnNode.OnPawnNotifyRespawnDisable();
        }
    }

    void OnPlayersSpawned()
    {
        // Caches the first player state's pawn only; each link in the chain is null-checked, and
        // once set it is never cleared, so later spawn events leave it unchanged.
        if (playerPawn == null && GameManager.ActiveGameMode != null &&
            GameManager.ActiveGameMode.GameState.PlayerStates.Count > 0 && 
            GameManager.ActiveGameMode.GameState.PlayerStates[0].PlayerController != null &&
            GameManager.ActiveGameMode.GameState.PlayerStates[0].PlayerController.Pawn != null)
        {
            playerPawn = GameManager.ActiveGameMode.GameState.PlayerStates[0].PlayerController.Pawn;
        }
    }

    protected virtual void Update()
    {
        if(playerPawn != null && playerPawn != this)
        {
            float xDist = Mathf.Abs(playerPawn.transform.position.x - this.transform.position.x);
            float yDist = Mathf.Abs(playerPawn.transform.position.y - this.transform.position.y);

            // Distance is checked per axis, not as a radius: with the default 15, a pawn 16 units
            // to the side is returned even if level with the player, while one 14 right and 14 up
            // stays.
            if (xDist > deactivateDistance || yDist > deactivateDistance)
            {
                this.ReturnToPool();
            }
        }
    }

    #region IPoolable Implementation

    public Pool Pool
    {
        get
        {
            return ownerPool;
        }
        set
        {
            ownerPool = value;
        }
    }

    public void Bind(Pool pool)
    {
        this.Pool = pool;
    }

    /// <summary>
    /// Clears the spawn node link, so a reused pawn does not notify the node that spawned its
    /// previous use.
    /// </summary>
    public virtual void Reset()
    {
        this.spawnNode = null;
    }

    public void ReturnToPool()
    {
        // Without an owning pool the object is destroyed instead; with one, the controller's
        // object goes back to the controller's own pool before this pawn returns to its pool.
        if (this.Pool != null) 
        {
            if (this.PawnController != null)
            {
                PawnController.Pool.Return(this.PawnController.gameObject);
            }

            this.Pool.Return(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
    #endregion
}
