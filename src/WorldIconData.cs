using System;
using UnityEngine;

// Wraps the world identificaion in an enum and icon texture
[Serializable]
public struct WorldIconData
{
    [SerializeField]
    [StringAsEnum(typeof(eGameDatabaseWorlds))]
    private string world;

    [SerializeField]
    public Sprite WorldIcon;

    /// <summary>
    /// Parsed on every read; throws if the stored name is not a member of eGameDatabaseWorlds.
    /// </summary>
    public eGameDatabaseWorlds World { get { return (eGameDatabaseWorlds)Enum.Parse(typeof(eGameDatabaseWorlds), world); } }
}
