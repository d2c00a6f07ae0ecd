/*
 * Inspector entry pairing a powerup, stored as its enum member name, with its icon sprite.
 */
using System;
using UnityEngine;

[Serializable]
public struct PowerupIconData
{
    [SerializeField]
    [StringAsEnum(typeof(eGameDatabasePowerups))]
    private string powerup;
    /// <summary>
    /// Parses on every access and throws if the stored name matches no eGameDatabasePowerups
    /// member.
    /// </summary>
    public eGameDatabasePowerups Powerup { get { return (eGameDatabasePowerups)Enum.Parse(typeof(eGameDatabasePowerups), this.powerup); } }

    [SerializeField]
    public Sprite PowerupIcon;
}
