using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base implementation of a enemy controller.
/// </summary>
public class EnemyController : PawnController
{
    [Header("Enemy Controller")]
    protected int damageCount;
    protected bool deathRotate;

    #region Unity Callbacks

    /// <summary>
    /// Activate this controller.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        // The static list holds every enabled controller across scenes; OnDisable must remove it
        // so destroyed controllers do not stay listed.
        activeEnemyController.Add(this);
    }

    /// <summary>
    /// Deactivate this controller.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        activeEnemyController.Remove(this);
    }
    #endregion

    #region Public Access Methods
    /// <summary>
    /// Possesses a pawn.
    /// </summary>
    public override void PossessPawn(CharacterPawn pawn)
    {
        base.PossessPawn(pawn);

        // OnDestroyEvent is cleared by CharacterPawn.Reset, so this subscription is lost after a
        // pawn reset unless the pawn is possessed again.
        Pawn.OnDestroyEvent += OnPawnDeath;
    }
    
    /// <summary>
    /// Unposses a pawn.
    /// </summary>
    public override void UnpossessPawn()
    {
        Pawn.OnDestroyEvent -= OnPawnDeath;

        base.UnpossessPawn();
    }
    #endregion

    #region Internal
    /// <summary>Stores all active enemy controllers.</summary>
    private static List<EnemyController> activeEnemyController = new List<EnemyController>();
    #endregion

    #region Public Access Properties
    public static List<EnemyController> ActiveEnemyControllers { get { return activeEnemyController; } }
    #endregion
}
