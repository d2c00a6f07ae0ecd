/*
 * Holds the icon set for one world. The world is stored as a string for the inspector and parsed
 * to the enum each time World is read. A string that names no member of eGameDatabaseWorlds makes
 * Enum.Parse throw ArgumentException.
 */
using System;
using UnityEngine;

[Serializable]
public struct LevelIconData
{
    [SerializeField]
    [StringAsEnum( typeof( eGameDatabaseWorlds ) )]
    private string world;

    [SerializeField]
    public Sprite LevelIcon;

    [SerializeField]
    public Sprite BossIcon;

    [SerializeField]
    public Sprite BossIconLocked;

    public eGameDatabaseWorlds World
    {
        get
        {
            return
                ( eGameDatabaseWorlds )
                    Enum.Parse( typeof( eGameDatabaseWorlds ), world );
        }
    }
}
