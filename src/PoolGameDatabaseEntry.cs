using System;
using UnityEngine;

/// <summary>
/// BIG NOTE:
/// If you are changing the objects/structure of the game database, you need
/// to make sure to create an entirely new game database asset.
/// Any additions typically require having a new databse asset and there
/// are no check/guards in place to perform updates to database assets as
/// of version 2.6.
/// </summary>
[System.Serializable]
public class PoolGameDatabaseEntry
{
    [SerializeField][StringAsEnum(typeof(eFactoryObjects))] private string poolObject;
    [SerializeField] private int poolSize;

    /// <summary>
    /// Parsed on every read, and a name that is not in eFactoryObjects throws.
    /// </summary>
    public eFactoryObjects PoolObject
    {
        get
        {
            return (eFactoryObjects)Enum.Parse(typeof(eFactoryObjects), poolObject);
        }
    }

    /// <summary>
    /// Number of objects added to the pool once per level load.
    /// </summary>
    public int PoolSize
    {
        get
        {
            return poolSize;
        }
    }
}
