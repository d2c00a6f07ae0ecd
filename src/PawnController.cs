using System;
using UnityEngine;

/// <summary>
/// Base for objects that take charge of a CharacterPawn and can be pooled; derived controllers
/// override the virtual Unity hooks and possession methods.
/// </summary>
public abstract class PawnController : MonoBehaviour, IPoolable
{
    [Header("Pawn Controller")]
    [SerializeField] private CharacterPawn pawn = null;
    
    // Pooling
    private Pool ownerPool;

    // Data

    public CharacterPawn Pawn => pawn;

    public Pool Pool { get { return ownerPool; } set { ownerPool = value; } }

    // Unity methods

    protected virtual void Awake()
    {

    }

    protected virtual void Start()
    {
    }

    protected virtual void OnEnable()
    {
        
    }

    protected virtual void OnDisable()
    {
        
    }

    // Public methods

    public virtual void PossessPawn(CharacterPawn pawn)
    {
        // Set the pawn
        this.pawn = pawn;

        // Assign the controller instance
        this.pawn.PawnController = this;
    }

    /// <summary>
    /// Assumes a pawn is possessed; with no pawn this throws, so calling Reset twice in a row
    /// fails.
    /// </summary>
    public virtual void UnpossessPawn()
    {
        // Remove the controller instance
        pawn.PawnController = null;

        // Remove my pawn
        pawn = null;
    }

    /// <summary>
    /// Forwards to the possessed pawn, so it needs PossessPawn to have been called first.
    /// </summary>
    public virtual void SetInvincibility(bool state)
    {
        Pawn.SetInvincibility(state);
    }

    public void Bind(Pool pool)
    {
        this.Pool = pool;
    }

    /// <summary>
    /// Runs when the object is recycled, releasing the pawn so the pooled controller holds no stale
    /// reference.
    /// </summary>
    public virtual void Reset()
    {
        UnpossessPawn();
    }

    // Protected methods

    protected Type PawnAs<Type>() where Type : CharacterPawn
    {
        return pawn as Type;
    }

    /// <summary>
    /// Requires Bind to have set a pool; unlike the destroy path there is no fallback to Destroy.
    /// </summary>
    protected void OnPawnDeath()
    {
        Pool.Return(gameObject);
    }

    // Private methods

    private void DestroyThis()
    {
        // Make sure
        if (gameObject != null)
        {
            // Check if it has a pool
            if (Pool != null)
            {
                // Return to the pool
                Pool.Return(gameObject);
            }
            else
            {
                // Destroy the game object
                Destroy(gameObject);
            }
        }
    }
}
