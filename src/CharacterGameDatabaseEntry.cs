using UnityEngine;

/// <summary>
/// If you are changing the objects/structure of the game database, you need
/// to make sure to create an entirely new game database asset.
/// Any additions typically require having a new databse asset and there
/// are no check/guards in place to perform updates to database assets as
/// of version 2.6.
/// </summary>
[System.Serializable]
public class CharacterGameDatabaseEntry : GameDatabaseEntry
{
    [Header("Character Fields")]
    [SerializeField] private float inactiveTimeAfterHit;
    /// <summary>
    /// Defaults to half a second for entries created before this field was set.
    /// </summary>
    [SerializeField] private float attackDuration = .5f;

    /// <summary>
    /// The setters change the shared database asset object, so a changed value affects every reader
    /// of that entry.
    /// </summary>
    public float InactivetimeAfterHit
    {
        get
        {
            return inactiveTimeAfterHit;
        }
        set
        {
            inactiveTimeAfterHit = value;
        }
    }

    public float AttackDuration
    {
        get
        {
            return attackDuration;
        }
        set
        {
            attackDuration = value;
        }
    }
}
